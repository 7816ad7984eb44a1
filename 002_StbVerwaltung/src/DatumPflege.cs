using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

// Dieser Quellcode wurde automatisch generiert von xsd, Version=4.8.3752.0.


[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3752.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
public partial class supplementalDataWindowsZonesMapTimezones
{

    private supplementalDataWindowsZonesMapTimezonesMapZone[] mapZoneField;

    private string otherVersionField;

    private string typeVersionField;

    [System.Xml.Serialization.XmlElementAttribute("mapZone")]
    public supplementalDataWindowsZonesMapTimezonesMapZone[] mapZone
    {
        get
        {
            return this.mapZoneField;
        }
        set
        {
            this.mapZoneField = value;
        }
    }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string otherVersion
    {
        get
        {
            return this.otherVersionField;
        }
        set
        {
            this.otherVersionField = value;
        }
    }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string typeVersion
    {
        get
        {
            return this.typeVersionField;
        }
        set
        {
            this.typeVersionField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3752.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
public partial class supplementalDataWindowsZonesMapTimezonesMapZone
{

    private string otherField;

    private string territoryField;

    private string typeField;

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string other
    {
        get
        {
            return this.otherField;
        }
        set
        {
            this.otherField = value;
        }
    }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string territory
    {
        get
        {
            return this.territoryField;
        }
        set
        {
            this.territoryField = value;
        }
    }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string type
    {
        get
        {
            return this.typeField;
        }
        set
        {
            this.typeField = value;
        }
    }
}
