/*
 * Declares three serializable player records that share an ID, a nickname and an identity
 * provider/user pair. The account form adds a top score. The request form adds a minimum client
 * version string. The friend form adds top and mean scores, a real name and a highlight flag that
 * is not serialized.
 */
using System.Runtime.Serialization;

namespace BlackjackStreakGame.Datatypes
{
    [DataContractAttribute]
    public class PlayerAccountInfo
    {
        [DataMember]
        public int PlayerID { get; set; }
        [DataMember]
        public string Nickname { get; set; }
        [DataMember]
        public string IdentityProvider { get; set; }
        [DataMember]
        public string IdentityUserID { get; set; }
        [DataMember]
        public int TopScore { get; set; }
    }

    /// <summary>
    /// Unlike the other two records, this one carries no scores.
    /// </summary>
    [DataContractAttribute]
    public class MeRequestInfo
    {
        [DataMember]
        public string MinClientVersion { get; set; }
        [DataMember]
        public int PlayerID { get; set; }
        [DataMember]
        public string Nickname { get; set; }
        [DataMember]
        public string IdentityProvider { get; set; }
        [DataMember]
        public string IdentityUserID { get; set; }
    }


    [DataContractAttribute]
    public class FriendInfo
    {
        [DataMember]
        public int PlayerID { get; set; }
        [DataMember]
        public string Nickname { get; set; }
        [DataMember]
        public string IdentityProvider { get; set; }
        [DataMember]
        public string IdentityUserID { get; set; }
        [DataMember]
        public int TopScore { get; set; }
        [DataMember]
        public int MeanScore { get; set; }
        [DataMember]
        public string RealName { get; set; }

        /// <summary>
        /// Display-only flag that is left out of the data contract.
        /// </summary>
        [IgnoreDataMember]
        public bool HighlightEntry { get; set; }
    }
}
