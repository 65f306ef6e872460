/*
 * Holds one CAC_CONTATO row (Empresa, Revenda, Contato, Chassi, TipoRevisaoServico), which
 * AtualizaContatosRevisao reads and binds by name into its update.
 */
namespace MelveLin.Oficina.Modulo
{
    public class CacContatoAuxiliar
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Contato { get; set; }
        public string Chassi { get; set; }
        public int TipoRevisaoServico { get; set; }
    }
}
