/*
 * Postal address held as plain strings: country, city, city code, street and street number.
 */
namespace StbVerwaltung.Data.DatenStb
{
    public class Address
    {
        public string Country { get; set; }
        public string City { get; set; }
        public string CityCode { get; set; }
        public string Street { get; set; }
        public string StreetNo { get; set; }
    }
}
