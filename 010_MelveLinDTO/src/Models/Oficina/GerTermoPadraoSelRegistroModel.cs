/*
 * Newtonsoft.Json writes these three ints under the lowercase keys empresa, revenda and
 * selecionado. On read, its default case-insensitive matching also accepts other casings.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Oficina
{
    public class GerTermoPadraoSelRegistroModel
    {

        #region [CAMPOS TABELA]

        [JsonProperty(PropertyName = "empresa")]
        public int Empresa { get; set; }

        [JsonProperty(PropertyName = "revenda")]
        public int Revenda { get; set; }

        [JsonProperty(PropertyName = "selecionado")]
        public int Selecionado { get; set; }
        #endregion
    }
}
