/*
 * Static entry point that pairs a template provider, which supplies raw template text, with a
 * mapper, which supplies markers and, given a data object, their values. Both must be assigned
 * before other members are used, because their getters throw when unset, and this state is shared
 * process-wide. Filling replaces each marker's name in the text with its HTML-encoded value.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace Velletec.Library.Utils2.TemplateManager
{
   public static class TemplateManager
   {
      private static ITemplateProvider _templateProvider;
      /// <summary>
      /// Reading this before assignment throws, so setup must come before every other call in this
      /// class.
      /// </summary>
      public static ITemplateProvider TemplateProvider
      {
         get
         {
            if (_templateProvider == null)
            {
               throw new Exception("No template provider definied.");
            }
            return _templateProvider;
         }
         set
         {
            _templateProvider = value;
         }
      }

      private static ITemplateMapper _templateMapper;
      public static ITemplateMapper TemplateMapper
      {
         get
         {
            if (_templateMapper == null)
            {
               throw new Exception("No template mapper definied.");
            }
            return _templateMapper;
         }
         set
         {
            _templateMapper = value;
         }
      }

      /// <summary>
      /// Each part is written only if its store accepts writes, and a read-only store is skipped
      /// silently. As a result, only the raw text or only the markers may end up saved.
      /// </summary>
      public static void SetTemplate(Template template)
      {
         if (!TemplateProvider.ReadOnly)
         {
            TemplateProvider.SetRawTemplate(template.DataObjectType, template.SubType, template.RawTemplate);
         }
         if (!TemplateMapper.ReadOnly)
         {
            TemplateMapper.SetTemplateMarkers(template.DataObjectType, template.SubType, template.TemplateMarkerList);
         }
      }

      public static Template GetTemplate(Type dataObjectType, string subType)
      {
         return getTemplate(dataObjectType, subType, null);
      }

      /// <summary>
      /// Uses the template's own raw text, but asks the mapper for fresh markers with values and
      /// ignores the marker list stored in the template.
      /// </summary>
      public static string FillTemplate(Template template, object dataObject)
      {
         List<TemplateMarker> templateMarkers = TemplateMapper.GetTemplateMarkers(template.DataObjectType, template.SubType, dataObject);
         return fillTemplate(template.RawTemplate, templateMarkers);
      }

      /// <summary>
      /// With a null dataobject, the markers come from the overload without values, and markers
      /// whose Value is null are replaced with an empty string.
      /// </summary>
      public static string GetFilledTemplate(Type dataObjectType, string subType, object dataobject)
      {
         Template template = getTemplate(dataObjectType, subType, dataobject);
         return fillTemplate(template.RawTemplate, template.TemplateMarkerList);
      }

      /// <summary>
      /// Markers are applied in list order. Each name is searched in three forms: plain,
      /// HTML-encoded, and with ó/Ó written as named entities, so it is found however the template
      /// text stores it. For example, a value "5 &lt; 6" is inserted as "5 &amp;lt; 6".
      /// </summary>
      private static string fillTemplate(string rawTemplate, List<TemplateMarker> templateMarkerWithValueList)
      {
         string filledTemplate = rawTemplate;

         foreach (TemplateMarker marker in templateMarkerWithValueList)
         {
            filledTemplate = filledTemplate.Replace(marker.Name, marker.Value == null ? "" : HttpUtility.HtmlEncode(marker.Value));
            filledTemplate = filledTemplate.Replace(HttpUtility.HtmlEncode(marker.Name), marker.Value == null ? "" : HttpUtility.HtmlEncode(marker.Value));
            filledTemplate = filledTemplate.Replace(marker.Name.Replace("ó", "&oacute;").Replace("Ó", "&Oacute;"), marker.Value == null ? "" : HttpUtility.HtmlEncode(marker.Value));
         }

         return filledTemplate;
      }


      private static Template getTemplate(Type dataObjectType, string subType, object dataObject)
      {
         //get raw template and template markers for particular template type
         string rawTemplate = TemplateProvider.GetRawTemplate(dataObjectType, subType);
         List<TemplateMarker> templateMarkers;
         // A null dataObject selects the overload that returns marker definitions without values.
         if (dataObject == null)
         {
            templateMarkers = TemplateMapper.GetTemplateMarkers(dataObjectType, subType);
         }
         else
         {
            templateMarkers = TemplateMapper.GetTemplateMarkers(dataObjectType, subType, dataObject);
         }

         return Template.Create(dataObjectType, subType, rawTemplate, templateMarkers);
      }

   }
}
