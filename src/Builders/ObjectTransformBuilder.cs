/*
 * Applies an XSLT stylesheet to the XML form of an object and returns the result as a string. The
 * object overload serializes through SerializedStringBuilder.AsSerializedString and hands off to
 * the string overload. That overload transforms into a memory buffer and decodes it using the
 * stylesheet's output encoding.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Xsl;

namespace SQLDataDictionary.Builders
{
    public class ObjectTransformBuilder
    {
        public string GetOutput(object objectToTransform, string xslTransform, XsltArgumentList args = null)
        {
            if (objectToTransform == null)
            {
                throw new ArgumentNullException(nameof(objectToTransform));
            }

            string sObjectXml = SerializedStringBuilder.AsSerializedString(objectToTransform);

            return GetOutput(sObjectXml, xslTransform, args);
        }

        public string GetOutput(string objectXml, string xslTransform, XsltArgumentList args = null)
        {
            if (string.IsNullOrWhiteSpace(xslTransform))
            {
                // With no stylesheet the XML is returned as is, and no IsDemo parameter is added.
                return objectXml;
            }

            if (args == null)
            {
                args = new XsltArgumentList();
            }

            // The caller's list is modified. The check lets one list be reused, for example across
            // several pages, because AddParam throws on a duplicate name.
            if (args.GetParam("IsDemo", "") == null)
            {
                args.AddParam("IsDemo", "", "true");
            }

            //Transform
            using (var sr = new StringReader(objectXml))
            using (var objectReader = new XmlTextReader(sr))
            using (var xslReader = new StringReader(xslTransform))
            using (var xslTextReader = new XmlTextReader(xslReader))
            using (MemoryStream ms = new MemoryStream())
            {
                // CheckCharacters is off, so characters that are not valid in XML are written
                // instead of raising an error.
                using (XmlWriter textWriter = XmlWriter.Create(ms, new XmlWriterSettings() { CheckCharacters = false }))
                {
                    var xslTrans = new XslCompiledTransform();

                    xslTrans.Load(xslTextReader);

                    // Transfom and send to MemoryStream
                    xslTrans.Transform(objectReader, args, textWriter);

                    using (MemoryStream newMs = new MemoryStream(ms.ToArray()))
                    using (StreamReader reader = new StreamReader(newMs, xslTrans.OutputSettings.Encoding))
                    {
                        return reader.ReadToEnd();
                    }
                }
            }
        }
    }
}
