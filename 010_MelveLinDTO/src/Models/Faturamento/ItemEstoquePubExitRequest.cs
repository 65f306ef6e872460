
/*
 * Carries Empresa, Revenda, the ItemEstoquePub string, AliquotaIpi, CodtributacaoItem, the Pis and
 * Cofins percentages, Pedido, the note variables and a PerguntaIncluirItem string.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class ItemEstoquePubExitRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string? ItemEstoquePub { get; set; }
        public double? AliquotaIpi { get; set; }

        public int? CodtributacaoItem { get; set; }

        public double? PctPis { get; set; }
        public double? PctCofins { get; set; }
        public string? Pedido { get; set; }
        /// <summary>
        /// The property is named Variaveis here, not VariaveisDinamicas as in other requests, so
        /// serialized payloads use this name.
        /// </summary>
        public VariaveisDinamicasItemNota Variaveis { get; set; }

        public  string? PerguntaIncluirItem { get; set; }

    }
}
