using System;

namespace TELVILIO
{
    public class ConstError
    {
        /// <summary>
        /// Each error code is "#" followed by a number. The first digit groups the code by area: 1
        /// for input, 2 for session, 3 for the database, 5 for the gateway, 6 for the name, 7 for
        /// gameplay and 9 for the client. Code #1010 is not used.
        /// </summary>
        public const string NoError = "#0";                     //OK
        public const string IncompleteData = "#1001";           //Data Kemasukan Tidak Lengkap
        public const string IncorrectData = "#1002";            //Data Kemasukan Tidak Tepat
        public const string IncorrectRandom = "#1003";          //Data Random Tidak Tepat
        public const string InitialDataUnknown = "#1004";       //Gagal mencari initial data user
        public const string UnknownModule = "#1005";            //API Module Unknown
        public const string AuthIDInvalid = "#1006";            //AuthID Not Valid
        public const string GuestInvalid = "#1007";             //Guest ga bisa ngapa-ngapain masbro/mbak
        public const string IncorrectPlatform = "#1008";        //Android/iOS aja
        public const string IncorrectUserName = "#1009";        //Username Ga boleh Pake Simbol
        public const string IncorrectCountry = "#1011";         //Country didak diketahui


        public const string MaintenanceInProgress = "#2001";    //Maintenance sedang berlalu
        public const string YouAreBanned = "#2002";             //You Are Banned
        public const string SessionExpire = "#2003";            //Session habis
        public const string UserAccountNotFound = "#2004";      //Cannot find the user account
        public const string MongoError = "#3001";               //Error Mongo DB
        public const string DataNotFound = "#3002";             //Data Nggak Ada, tapi bisa nge-Save kok
        public const string MongoInvalidColl = "#3003";
        public const string GatewayIncorrectData = "#5001";     //Lebih tepatnya ErrorCode dari GatewayAPI
        public const string GatewayIncompleteData = "#5002";    //Lebih tepatnya ErrorCode dari GatewayAPI
        public const string ActPairFormatWrong = "#5003";      //Lebih tepatnya ErrorCode dari GatewayAPI

        public const string ExistingUserName = "#6001";        //User name sudah dipakai oleh orang lain
        public const string CostNotEnough = "#7001";            //Cost Tidak Mencukupi
        public const string GacchaSettingError = "#7002";       //Error ketika Gaccha
        public const string MaxPlayerError = "#7003";           //Max Player dalam Pellano tercapai
        public const string LineUpError = "#7004";              //Lineup tidak sesuai. biasanya sudah diswap
        public const string NoOpponent = "#7005";               //Tidak menemukan lawan cup
        public const string UpdateKeyError = "#7006";           //Tidak berhasil update
        public const string MatchErrorCards = "#7007";          //Kartu ada yang tidak punya / MembershipError didalam Match
        public const string MatchErrorContract = "#7008";       //Ada player yang belum di kontrak untuk dimainkan / ikut bertanding
        public const string CreditNotEnough   = "#7009";        //Credit tidak mencukupi
        public const string UnlockedPotentialError = "#7010";   //Membership ID not found when unlocking potential
        public const string FurnitureDataError = "#7011";


        /// <summary>
        /// The 9xxx codes are client-side errors, not server responses.
        /// </summary>
        public const string JsonDecode = "#9001";               //Error jadi object
        public const string GeneralClientError = "#9002";       //Error YEAH!
    }
}
