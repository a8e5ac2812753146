/*
 * Builds an XmlDocument from a ProductInfo object. The ProductInfo root element holds simple text
 * children followed by four list sections: Pluscodes, Modules, SoftwarePackages and ExtraTests.
 * Header values come from ProductInfo itself and from its Left2DData and Right2DData parts. Each
 * list section is created even when its source list is null, so all four elements are always
 * present, possibly empty. Any failure during the build is rethrown as one wrapped exception, and
 * no partial document is returned.
 */
using System;
using TigerSwLoadUtils.XML;
using System.Xml;
using TigerSwLoadUtils.Objects;

namespace TigerSwLoadUtils.XML
{
    public static class XMLUtils
    {
        //---------------------------------------------------------------------
        public static XmlDocument       ConvertToToXML (ProductInfo productInfo)
        //---------------------------------------------------------------------
        {
            try
            {
                // A new document is created on each call. The root is attached to it only at the
                // end, after all children are built.
                XmlDocument productInfoXml = new XmlDocument ();

                XmlElement productInfoElement = productInfoXml.CreateElement ("ProductInfo");

                // AppendChild returns the node it appended, so each of these lines creates a child
                // element, attaches it and sets its text in one step. Element order in the output
                // follows the order of these lines.
                productInfoElement.AppendChild (productInfoXml.CreateElement ("Series")).InnerText = productInfo.Series;
                productInfoElement.AppendChild (productInfoXml.CreateElement ("Model")).InnerText = productInfo.Model;
                productInfoElement.AppendChild (productInfoXml.CreateElement ("MarketingArea")).InnerText = productInfo.MarketingArea;
                productInfoElement.AppendChild (productInfoXml.CreateElement ("SoftwareVersion")).InnerText = productInfo.SoftwareVersion;
                productInfoElement.AppendChild (productInfoXml.CreateElement ("Configuration")).InnerText = productInfo.Configuration;                

                // Order code, MAC addresses and plus codes come from Left2DData; serial number,
                // modules, software packages and extra tests come from Right2DData. A null part
                // throws NullReferenceException, which is wrapped below.
                productInfoElement.AppendChild (productInfoXml.CreateElement ("OrderCode")).InnerText = productInfo.Left2DData.Ordercode;
                productInfoElement.AppendChild (productInfoXml.CreateElement ("SerialNumber")).InnerText = productInfo.Right2DData.SerialNumber;
                productInfoElement.AppendChild (productInfoXml.CreateElement ("HwRevision")).InnerText = productInfo.HwRevision;
                productInfoElement.AppendChild (productInfoXml.CreateElement ("MAC1")).InnerText = productInfo.Left2DData.MAC1;
                productInfoElement.AppendChild (productInfoXml.CreateElement ("MAC2")).InnerText = productInfo.Left2DData.MAC2;
                // Written as year, month and day joined by hyphens; the time part is dropped.
                productInfoElement.AppendChild (productInfoXml.CreateElement ("ProductionDate")).InnerText = productInfo.ProductionDate.ToString ("yyyy-MM-dd");

                XmlElement pluscodes = productInfoXml.CreateElement ("Pluscodes");

                // A null list still yields an empty Pluscodes element.
                if (productInfo.Left2DData.Pluscodes != null)
                {
                    foreach (string item in productInfo.Left2DData.Pluscodes)
                    {
                        pluscodes.AppendChild (productInfoXml.CreateElement ("Pluscode")).InnerText = item;
                    }
                }
                
                productInfoElement.AppendChild (pluscodes);

                XmlElement modules = productInfoXml.CreateElement ("Modules");

                if (productInfo.Right2DData.Modules != null)
                {
                    foreach (Module item in productInfo.Right2DData.Modules)
                    {
                        XmlElement module = productInfoXml.CreateElement ("Module");

                        module.AppendChild (productInfoXml.CreateElement ("BOM")).InnerText = item.BOMWithoutRevision;
                        // MinimumRevision is converted with ToString; the other module fields are
                        // copied as they are.
                        module.AppendChild (productInfoXml.CreateElement ("MinimumRevision")).InnerText = item.MinimumRevision.ToString ();
                        module.AppendChild (productInfoXml.CreateElement ("CurrentRevision")).InnerText = item.CurrentRevision;
                        module.AppendChild (productInfoXml.CreateElement ("Connection")).InnerText = item.Connection;
                        module.AppendChild (productInfoXml.CreateElement ("ID")).InnerText = item.ID;
                        module.AppendChild (productInfoXml.CreateElement ("InterfaceID")).InnerText = item.InterfaceID;
                        module.AppendChild (productInfoXml.CreateElement ("Slot")).InnerText = item.Slot;
                        module.AppendChild (productInfoXml.CreateElement ("LN")).InnerText = item.LN;
                        module.AppendChild (productInfoXml.CreateElement ("SerialNumber")).InnerText = item.SerialNumber;
                        module.AppendChild (productInfoXml.CreateElement ("Description")).InnerText = item.Description;
                        // The type text comes from the module's own GetTypeText method.
                        module.AppendChild (productInfoXml.CreateElement ("Type")).InnerText = item.GetTypeText();

                        modules.AppendChild (module);
                    }
                }
                
                productInfoElement.AppendChild (modules);

                XmlElement softwarePackages = productInfoXml.CreateElement ("SoftwarePackages");

                if (productInfo.Right2DData.SoftwarePackages != null)
                {
                    foreach (Software item in productInfo.Right2DData.SoftwarePackages)
                    {
                        XmlElement softwarePackage = productInfoXml.CreateElement ("SoftwarePackage");

                        softwarePackage.AppendChild (productInfoXml.CreateElement ("BOM")).InnerText = item.BOM;
                        softwarePackage.AppendChild (productInfoXml.CreateElement ("Description")).InnerText = item.Description;

                        // Priority is optional. A package with Priority 2 gets a Priority element
                        // holding 2, while a package without a value gets no Priority element at
                        // all, so readers must not expect one in every package.
                        if (item.Priority.HasValue)
                        {
                            softwarePackage.AppendChild (productInfoXml.CreateElement ("Priority")).InnerText = item.Priority.Value.ToString ();
                        }

                        softwarePackages.AppendChild (softwarePackage);
                    }
                }

                productInfoElement.AppendChild (softwarePackages);

                XmlElement extraTests = productInfoXml.CreateElement ("ExtraTests");

                if (productInfo.Right2DData.ExtraTests != null)
                {
                    foreach (Module item in productInfo.Right2DData.ExtraTests)
                    {
                        // Each extra test becomes one ExtraTest element whose text is the item's
                        // GetTreeNodeText result, called with false.
                        extraTests.AppendChild (productInfoXml.CreateElement ("ExtraTest")).InnerText = item.GetTreeNodeText (false);
                    }
                }

                productInfoElement.AppendChild (extraTests);

                // Attaching the root last makes it the document element; a document can hold only
                // one.
                productInfoXml.AppendChild (productInfoElement);

                return productInfoXml;
            }
            catch (Exception ex)
            {
                // Wraps any build error with the original as the inner exception; the message
                // refers to a tree view export.
                throw new Exception ("Failed to export tree view to XML document.", ex);
            }
        } 
    }
}
