/*
 * Generic code and description option for report filters, with both values passed to the only
 * constructor; the properties remain settable afterwards.
 */
namespace MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios
{
    public class RelatorioFiltroGenericoResult
    {
        public RelatorioFiltroGenericoResult(int Codigo, string Descricao)
        {
            this.Codigo = Codigo;
            this.Descricao = Descricao;
        }

        public int Codigo { get; set; }
        public string Descricao { get; set; }
    }
}
