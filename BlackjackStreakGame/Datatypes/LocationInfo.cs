/*
 * Serializable pair of city and country strings.
 */
using System.Runtime.Serialization;

namespace BlackjackStreakGame.Datatypes
{
    [DataContractAttribute]
    public class LocationInfo
    {
        [DataMember]
        public string City;
        [DataMember]
        public string Country;
    }
}
