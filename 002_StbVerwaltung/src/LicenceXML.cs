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
public partial class LicenceXMLCustomer
{

    private uint customerIDField;

    private string customerNameField;

    private string customerAdressField;

    public uint customerID
    {
        get
        {
            return this.customerIDField;
        }
        set
        {
            this.customerIDField = value;
        }
    }

    public string customerName
    {
        get
        {
            return this.customerNameField;
        }
        set
        {
            this.customerNameField = value;
        }
    }

    public string customerAdress
    {
        get
        {
            return this.customerAdressField;
        }
        set
        {
            this.customerAdressField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3752.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
public partial class LicenceXMLProgram
{

    private string programNameField;

    private string programGUIDField;

    private byte allowedDeviceCountField;

    public string programName
    {
        get
        {
            return this.programNameField;
        }
        set
        {
            this.programNameField = value;
        }
    }

    public string programGUID
    {
        get
        {
            return this.programGUIDField;
        }
        set
        {
            this.programGUIDField = value;
        }
    }

    public byte allowedDeviceCount
    {
        get
        {
            return this.allowedDeviceCountField;
        }
        set
        {
            this.allowedDeviceCountField = value;
        }
    }
}
