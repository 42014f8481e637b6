/*
 * Loads and stores raw template text by data object type and subtype; TemplateManager skips writes
 * while ReadOnly is true.
 */
using System;

namespace Velletec.Library.Utils2.TemplateManager
{
   public interface ITemplateProvider
   {
      bool ReadOnly
      {
         get;
      }
      string GetRawTemplate(Type dataObjectType, string subType);
      void SetRawTemplate(Type dataObjectType, string subType, string rawTemplate);
   }
}
