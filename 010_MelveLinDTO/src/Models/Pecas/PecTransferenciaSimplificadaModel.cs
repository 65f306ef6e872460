/*
 * Simplified-transfer data. The response inherits every request field and adds descriptive text,
 * including a Sim/Não label derived from IcmsRetido.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecTransferenciaSimplificadaRequest
    {
        public int Id { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Ordem { get; set; }
        public int RevendaTransf { get; set; }
        public int CondicaoPagamento { get; set; }
        public string TipoTransacao { get; set; }
        public string IcmsRetido { get; set; }
        public int NroDiasPagamento { get; set; }
    }

    public class PecTransferenciaSimplificadaResponse: PecTransferenciaSimplificadaRequest
    {
        public string FilialEmpresa { get; set; }
        public string DesCondicaoPgto { get; set; }
        public string DesTipoTransacao { get; set; }
        /// <summary>
        /// Computed on each read and has no setter, so it always reflects the current IcmsRetido
        /// value.
        /// </summary>
        public string DesIcms 
        {
            get
            {
                // Only an exact "S" yields "Sim". Lowercase "s", null and any other value all
                // return "Não", because "S".Equals(null) is false.
                if (!"S".Equals(IcmsRetido))
                {
                    return "Não";
                }
                return "Sim";
            }

           
        }
    }
}
