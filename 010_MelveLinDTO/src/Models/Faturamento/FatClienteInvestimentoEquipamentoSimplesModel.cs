/*
 * Flattened investment-equipment view serialized with Newtonsoft.Json. The raw CanceladoBD flag is
 * hidden and exposed only as a get-only bool.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteInvestimentoEquipamentoSimplesModel
    {
        public int Cliente { get; set; }
        public int Investimento { get; set; }
        public int Equipamento { get; set; }
        public int? Empresa { get; set; }
        public string Modelo { get; set; }
        public int? Quantidade { get; set; }
        public double? Preco { get; set; }
        public int? Torre { get; set; }

        [JsonIgnore]
        public char? CanceladoBD { get; set; }
        /// <summary>
        /// True only for 'S'; null maps to 'N', so it yields false.
        /// </summary>
        public bool Cancelado { get { return CanceladoBD.GetValueOrDefault('N') == 'S'; } }
    }
}
