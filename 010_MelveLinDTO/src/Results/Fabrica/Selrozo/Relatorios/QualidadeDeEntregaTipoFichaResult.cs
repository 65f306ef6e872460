/*
 * Code and description pair for a form type, filled through the only constructor declared.
 */
namespace MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios
{
    public class QualidadeDeEntregaTipoFichaResult
    {
        /// <summary>
        /// The parameters share the property names, so this. is needed to assign the properties
        /// rather than the parameters.
        /// </summary>
        public QualidadeDeEntregaTipoFichaResult(int TipoFicha, string DescricaoTipoFicha)
        {
            this.TipoFicha = TipoFicha;
            this.DescricaoTipoFicha = DescricaoTipoFicha;
        }

        public int TipoFicha { get; set; }
        public string DescricaoTipoFicha { get; set; }
    }
}
