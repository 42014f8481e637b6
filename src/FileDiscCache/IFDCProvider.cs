/*
 * Contract for storing, reading and deleting data streams under an FDCDataKey, and for resolving
 * the file paths of that key.
 */
using System.IO;

namespace Velletec.Library.Utils2.FileDiscCache
{
   public interface IFDCProvider
   {
      void InsertStream(Stream dataStream, FDCDataKey dataKey);

      void Delete(FDCDataKey dataKey);

      Stream GetStream(FDCDataKey dataKey);

      string GetPath(FDCDataKey dataKey);

      string GetDefaultPath(FDCDataKey dataKey);
   }
}
