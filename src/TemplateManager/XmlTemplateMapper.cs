/*
 * Reads marker definitions once from an XML document into a dictionary keyed by type and subtype,
 * and answers every lookup from it. Values are filled by reading the named public property of a
 * data object through reflection. Writes are refused because ReadOnly is true.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Reflection;

namespace Velletec.Library.Utils2.TemplateManager
{
   public class XmlTemplateMapper : ITemplateMapper
   {
      public static XmlTemplateMapper Create(XmlDocument mapping)
      {
         return new XmlTemplateMapper(mapping);
      }

      /// <summary>
      /// The two-argument lookups return the stored list itself, so a caller that modifies it
      /// changes what later lookups return.
      /// </summary>
      protected Dictionary<string, List<TemplateMarker>> _templateMarkers = new Dictionary<string, List<TemplateMarker>>();

      protected XmlTemplateMapper(XmlDocument mapping)
      {
         // Expects a root element named map. Each element child carries a type attribute, an
         // optional subType attribute and marker child elements; non-element nodes such as
         // comments are skipped. A missing map element, or a missing type, name, description or
         // propertyName attribute, throws.
         XmlNodeList templateMarkersNodeList = mapping.SelectSingleNode("map").ChildNodes;

         foreach(XmlNode templateNode in templateMarkersNodeList)
         {
            if (templateNode.NodeType != XmlNodeType.Element) continue;
            List<TemplateMarker> templateMarkers = new List<TemplateMarker>();
            string key = createMarkersKey(templateNode.Attributes["type"].Value, templateNode.Attributes["subType"]?.Value);

            foreach(XmlNode templateMarkerNode in templateNode)
            {
               if (templateMarkerNode.NodeType != XmlNodeType.Element) continue;
               string name = templateMarkerNode.Attributes["name"].Value;
               string description = templateMarkerNode.Attributes["description"].Value;
               string propertyName = templateMarkerNode.Attributes["propertyName"].Value;
               templateMarkers.Add(TemplateMarker.Create(name, description, propertyName));
            }
            // Two entries with the same key make Dictionary.Add throw ArgumentException, so each
            // type/subtype pair may appear only once.
            _templateMarkers.Add(key, templateMarkers);
         }
      }

      /// <summary>
      /// Type "Shop.Invoice" with subType "Mail" gives "Shop.Invoice Mail", and with no subType it
      /// gives "Shop.Invoice " with a trailing space. For Fake, the key is the subtype alone, or
      /// "Empty" when there is none.
      /// </summary>
      private string createMarkersKey(string type, string subType)
      {

         if (type == typeof(Fake).FullName)
         {
            return subType == null ? "Empty" : subType;
         }
         return (type == null ? "" : type) + " " + (subType == null ? "" : subType);
      }  


      public List<TemplateMarker> GetTemplateMarkers(Type dataObjectType, string subType)
      {
         // An unknown type/subtype pair throws KeyNotFoundException.
         return _templateMarkers[createMarkersKey(dataObjectType.FullName, subType)];
      }

      /// <summary>
      /// Builds a new list of value-carrying copies, so the stored definitions stay without values.
      /// </summary>
      public List<TemplateMarker> GetTemplateMarkers(Type dataObjectType, string subType, object dataObject)
      {
         List<TemplateMarker> templateMarkers = _templateMarkers[createMarkersKey(dataObjectType.FullName, subType)];
         List<TemplateMarker> templateMarkersWithValues = new List<TemplateMarker>();

         foreach (TemplateMarker templateMarker in templateMarkers)
         {
            templateMarkersWithValues.Add(TemplateMarker.Create(templateMarker.Name, 
               templateMarker.Description, 
               templateMarker.PropertyName,
               getValue(dataObject, templateMarker.PropertyName)
               ));
         }
         return templateMarkersWithValues;
      }

      private string getValue(object dataObject, string propertyName)
      {
         // propertyName must name a public instance property of the data object's runtime type;
         // otherwise GetProperty returns null and reading the value throws.
         PropertyInfo foundPropertyInfo = dataObject.GetType().GetProperty(propertyName);
         object foundValue = foundPropertyInfo.GetValue(dataObject, null);
         if(foundValue != null)
         {
            return foundValue.ToString();
         }
         // A null property value becomes an empty string, so the copied marker still counts as
         // WithValue.
         return "";
      }

      /// <summary>
      /// Looks up by type name string; passing Fake's full name reaches the keys made from the
      /// subtype alone.
      /// </summary>
      public List<TemplateMarker> GetTemplateMarkers(string type, string subType)
      {
         return _templateMarkers[createMarkersKey(type, subType)];
      }


      #region Methods reserved for future feature ( read-only for now )

      public virtual bool ReadOnly
      {
         get 
         { 
            return true;
         }
      }

      /// <summary>
      /// Throws while ReadOnly is true; a subclass that overrides ReadOnly to return false gets a
      /// method that does nothing unless it overrides this one too.
      /// </summary>
      public virtual void SetTemplateMarkers(Type dataObjectType, string subType, List<TemplateMarker> templateMarkerList)
      {
         if (ReadOnly)
         {
            throw new Exception("Implemantation of XmlTemplateMapper is read-only.");
         }
      }
      #endregion
   }
}
