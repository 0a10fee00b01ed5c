/*
 * Carries event mission data in four lists. Each item type subclasses the matching regular mission
 * type, so SystemDynamic.CheckMissionEventAvailability can append the items to the ordinary
 * mission collections.
 */
using System.Collections.Generic;

namespace TELVILIO
{
    public class ConfActiveWorldEvent
    {
        public List<EventMissionWorld> EventWorld;
        public List<EventMissionStage> EventStage;
        public List<EventMissionTeam> EventTeam;
        public List<EventMissionPlayer> EventPlayer;

        public class EventMissionWorld : GameMissionWorld
        {
        }
        
        public class EventMissionStage : GameMissionStage
        {
        }

        public class EventMissionTeam : GameMissionTeam
        {
        }

        public class EventMissionPlayer : GameMissionPlayer
        {
        }
    }
}
