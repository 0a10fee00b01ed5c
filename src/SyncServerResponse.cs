/*
 * Shape of the JSON reply that the socket layer decodes from packets.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class SyncServerResponse
{
    public bool Success;
    public string Error;
    public string RetType;
    public JToken RetData;
}
