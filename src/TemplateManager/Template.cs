/*
 * Holds one template: its raw text and its marker list, for a given data object type and subtype.
 * Instances come only from the internal Create, which TemplateManager uses to assemble them from
 * provider and mapper results. Afterwards only RawTemplate can be replaced, although the marker
 * list is exposed by reference and its contents can still change.
 */
using System;
using System.Collections.Generic;

namespace Velletec.Library.Utils2.TemplateManager
{
   public class Template
   {
      /// <summary>
      /// The given list itself is stored, not a copy, so later changes to the caller's list show up
      /// in this template.
      /// </summary>
      internal static Template Create(Type dataObjectType, string subType, string rawTemplate, List<TemplateMarker> templateMarkerList)
      {
         return new Template(dataObjectType, subType, rawTemplate, templateMarkerList);
      }

      private Template(Type dataObjectType, string subType, string rawTemplate, List<TemplateMarker> templateMarkerList)
      {
         _rawTemplate = rawTemplate;
         _templateMarkerList = templateMarkerList;
         _dataObjectType = dataObjectType;
         _subType = subType;
      }

      private string _rawTemplate;
      public string RawTemplate
      {
         get
         {
            return _rawTemplate;
         }
         set
         {
            _rawTemplate = value;
         }
      }

      private List<TemplateMarker> _templateMarkerList;
      public List<TemplateMarker> TemplateMarkerList
      {
         get
         {
            return _templateMarkerList;
         }
      }

      private Type _dataObjectType;
      public Type DataObjectType
      {
         get
         {
            return _dataObjectType;
         }
      }

      private string _subType;
      public string SubType
      {
         get
         {
            return _subType;
         }
      }
   }
}
