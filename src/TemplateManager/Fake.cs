/*
 * Empty type; XmlTemplateMapper keys templates of this type by subtype alone.
 */
namespace Velletec.Library.Utils2.TemplateManager
{
   public class Fake
   {
      public Fake()
      {
      }
   }
}
