using System;
using System.Xml;
using System.Xml.Serialization;
using StbVerwaltung.Message;

#region XML Serialization - Class License
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
[System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
public partial class License
{

    private string headerField;

    private LicenseCustomer customerField;

    private LicenseProgram programField;

    private string keyField;

    public License()
    {
        this.customerField = new LicenseCustomer();
        this.programField = new LicenseProgram();
    }

    public string header
    {
        get
        {
            return this.headerField;
        }
        set
        {
            this.headerField = value;
        }
    }

    public LicenseCustomer customer
    {
        get
        {
            return this.customerField;
        }
        set
        {
            this.customerField = value;
        }
    }

    public LicenseProgram program
    {
        get
        {
            return this.programField;
        }
        set
        {
            this.programField = value;
        }
    }

    public string key
    {
        get
        {
            return this.keyField;
        }
        set
        {
            this.keyField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3752.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public partial class LicenseCustomer
{

    private string customerIDField;

    private string customerNameField;

    private string customerAddressField;

    public string customerID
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

    public string customerAddress
    {
        get
        {
            return this.customerAddressField;
        }
        set
        {
            this.customerAddressField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3752.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public partial class LicenseProgram
{

    private string programNameField;

    private string programGUIDField;

    private long allowedDeviceCountField;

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

    public long allowedDeviceCount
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
#endregion
