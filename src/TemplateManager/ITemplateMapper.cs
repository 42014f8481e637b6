/*
 * Supplies a template's markers by data object type and subtype, either as definitions or, given a
 * data object, with their values; ReadOnly tells TemplateManager whether SetTemplateMarkers may be
 * called.
 */
using System;
using System.Collections.Generic;

namespace Velletec.Library.Utils2.TemplateManager
{

   public interface ITemplateMapper
   {
      bool ReadOnly
      {
         get;
      }
      List<TemplateMarker> GetTemplateMarkers(Type dataObjectType, string subType);
      List<TemplateMarker> GetTemplateMarkers(Type dataObjectType, string subType, object dataObject);
      void SetTemplateMarkers(Type dataObjectType, string subType, List<TemplateMarker> templateMarkerList);
   }


}
