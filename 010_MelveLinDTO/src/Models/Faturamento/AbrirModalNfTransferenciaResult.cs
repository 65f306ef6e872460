/*
 * Returns the dialog title, return branch and customer, last menu id, optional subtype and a
 * devolution flag.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class AbrirModalNfTransferenciaResult
    {
        public string TituloTelaSelecionarNota { get; set; }

        public int? RevendaDevol { get; set; }

        public int? ClienteDevol { get; set; }

        public int UltimoMenuChamado { get; set; }

        public char? SubTipoTransacao { get; set; }

        public bool Devolucao { get; set; }
    }
}
