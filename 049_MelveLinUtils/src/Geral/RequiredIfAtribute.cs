/*
 * Makes a property required only when another property on the same object equals a given value.
 * IsValid reads that property by reflection and applies the standard Required check on a match;
 * otherwise it passes.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.Utils.Geral
{
    public class RequiredIfAtribute : RequiredAttribute
    {
        private string PropertyName { get; set; }
        private object ValorDesejado { get; set; }


        public RequiredIfAtribute(string propertyName, object valorDesejado)
        {
            PropertyName = propertyName;
            ValorDesejado = valorDesejado;
        }

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            var instance = validationContext.ObjectInstance;
            var type = instance.GetType();

            // GetProperty returns null for an unknown or non-public name, so a wrong PropertyName
            // throws during validation. The comparison uses object.Equals on the boxed values.
            var proprieddade = type.GetProperty(PropertyName).GetValue(instance, null);

            if (Equals(proprieddade, ValorDesejado))
            {
                return base.IsValid(value, validationContext);
            }
            else
            {
                return ValidationResult.Success;
            }
        }
    }
}
