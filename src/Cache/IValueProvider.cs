/*
 * Returns a value of the type the caller asks for, looked up by key.
 */
namespace Velletec.Library.Utils2.Cache
{
   public interface IValueProvider
   {
      TValue Get<TValue>(object key);
   }
}
