using System.Xml.Serialization;

/// <summary>
/// Wurzel von Helper\TimeZone\windowsZones.xml (CLDR supplementalData), zu den xsd-Klassen in
/// DatumPflege.cs
/// </summary>
[XmlRoot("supplementalData")]
public class ZoneTzid
{
    public supplementalDataWindowsZones windowsZones { get; set; }
}

[XmlType(AnonymousType = true)]
public class supplementalDataWindowsZones
{
    public supplementalDataWindowsZonesMapTimezones mapTimezones { get; set; }
}
