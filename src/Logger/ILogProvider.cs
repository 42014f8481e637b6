/*
 * Log output configured from an XML node; LogEvent returns a bool for each event.
 */
using System.Xml;
namespace Velletec.Library.Utils2.Logger
{
   public interface ILogProvider
   {
      bool LogEvent(Event log);

      void Initialize(XmlNode configuration);
   }
}
