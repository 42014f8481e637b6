/*
 * Immutable description of one placeholder: the text to search for (Name), a description, the name
 * of the data object property that supplies its value, and optionally the value itself.
 * XmlTemplateMapper creates definitions without a value and makes value-carrying copies for each
 * data object.
 */
namespace Velletec.Library.Utils2.TemplateManager
{
   public class TemplateMarker
   {
      public static TemplateMarker Create(string name, string description, string propertyName, string value)
      {
         return new TemplateMarker(name, description, propertyName, value);
      }
      public static TemplateMarker Create(string name, string description, string propertyName)
      {
         return new TemplateMarker(name, description, propertyName, null);
      }
      
      private TemplateMarker(string name, string description, string propertyName, string value)
      {
         _name = name;
         _description = description;
         _propertyName = propertyName;
         // A null value marks the marker as valueless, so WithValue is never true while Value is
         // null.
         if (value == null)
         {
            _withValue = false;
         }
         else
         {
            _value = value;
            _withValue = true;
         }
      }

      private bool _withValue;
      public bool WithValue
      {
         get
         {
            return _withValue;
         }
      }

      protected string _name;
      public string Name
      {
         get
         {
            return _name;
         }
      }
      protected string _value;
      public string Value
      {
         get
         {
            return _value;
         }
      }
      protected string _description;
      public string Description
      {
         get
         {
            return _description;
         }
      }
      protected string _propertyName;
      public string PropertyName
      {
         get
         {
            return _propertyName;
         }
      }
   }
}
