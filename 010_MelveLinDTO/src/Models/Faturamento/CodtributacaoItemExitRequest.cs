
/*
 * Carries Empresa, Revenda, nullable ItemEstoque and CodtributacaoItem, and the note's
 * VariaveisDinamicasItemNota.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class CodtributacaoItemExitRequest 
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int? ItemEstoque { get; set; }
        public int? CodtributacaoItem { get; set; }

        public VariaveisDinamicasItemNota VariaveisDinamicas { get; set; }

    }
}
