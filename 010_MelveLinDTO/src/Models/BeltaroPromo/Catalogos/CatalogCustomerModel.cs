/*
 * Customer entry for Newtonsoft.Json whose fields are mostly plain strings. Two setters reshape
 * their input: Name splits a full name into a first name and LastName, and BirthDate reparses text
 * into a short date string.
 */
using MelveLin.DTO.Models.BeltaroPromo.Interfaces;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.BeltaroPromo.Catalogos;

public class CatalogCustomerModel : ICatalogoItem
{
    [JsonProperty(PropertyName = "operation")]
    public string Operation { get; set; }
    private string _name { get; set; }
    [JsonProperty(PropertyName = "name")]
    public string Name
    {
        get { return _name; }
        // With two or more space-separated words, the first word becomes Name and the text after
        // its first occurrence, trimmed, becomes LastName, so "Ana Maria Souza" gives "Ana" and
        // "Maria Souza". With one word or null, Name keeps the value untrimmed and LastName keeps
        // its previous value. Only spaces split words, so tab-separated names stay whole.
        set
        {
            _name = value; // nome já vem com nome e sobrenome junto, e precisa ser separado

            if (!string.IsNullOrEmpty(value) && value.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Length > 1)
            {
                var nomes = value.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                _name = nomes[0];
                _lastName = value.Substring(value.IndexOf(_name) + _name.Length).Trim();
            }
        }
    }
    [JsonProperty(PropertyName = "code")]
    public string Code { get; set; }
    private string _lastName { get; set; }
    /// <summary>
    /// LastName has no setter, so it can be filled only through the Name setter.
    /// </summary>
    [JsonProperty(PropertyName = "lastName")]
    public string LastName { get { return _lastName; } }

    [JsonProperty(PropertyName = "gender")]
    public string Gender { get; set; }
    private string _birthDate { get; set; }
    [JsonProperty(PropertyName = "birthDate")]
    public string BirthDate
    {
        get { return _birthDate; }
        // Parses the text with the current culture and stores that culture's short date form,
        // dropping any time. A null or empty value keeps the previous date. Unparseable text
        // stores DateTime.MinValue's short date, because TryParse sets its out value to MinValue
        // on failure.
        set
        {
            if (!string.IsNullOrEmpty(value))
            {
                var auxData = DateTime.MinValue;
                DateTime.TryParse(value, out auxData);

                _birthDate = auxData.ToShortDateString();
            }
        }
    }
    [JsonProperty(PropertyName = "identificationType")]
    public string IdentificationType { get; set; }
    [JsonProperty(PropertyName = "identifier")]
    public string Identifier { get; set; }
    /// <summary>
    /// When this property is null, the key is left out of the JSON instead of being written as
    /// null.
    /// </summary>
    [JsonProperty(PropertyName = "identificationExpiration", NullValueHandling = NullValueHandling.Ignore)]
    public string IdentificationExpiration { get; set; }
    [JsonProperty(PropertyName = "nacionality")]
    public string Nacionality { get; set; }
    [JsonProperty(PropertyName = "email")]
    public string Email { get; set; }
    [JsonProperty(PropertyName = "customerType")]
    public string CustomerType { get; set; }
    [JsonProperty(PropertyName = "address")]
    public string Address { get; set; }
    [JsonProperty(PropertyName = "addressCountry")]
    public string AddressCountry { get; set; }
    [JsonProperty(PropertyName = "addressState")]
    public string AddressState { get; set; }
    [JsonProperty(PropertyName = "addressCity")]
    public string AddressCity { get; set; }
    [JsonProperty(PropertyName = "addressPostalCode")]
    public string AddressPostalCode { get; set; }
    [JsonProperty(PropertyName = "phone")]
    public string Phone { get; set; }
    [JsonProperty(PropertyName = "isActive")]
    public string IsActive { get; set; }
    [JsonProperty(PropertyName = "segments")]
    public string Segments { get; set; }
}
