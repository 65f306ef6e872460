/*
 * Turns an update of a registered file entry into a ScaArquivosCoresModel, filling the
 * inactivation date and user only when Ativo is N.
 */
using MelveLin.DTO.Models.Fabrica.Scania;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaAtualizarArquivoRequest: ScaArquivosCoresRequestBase
    {
        /// <summary>
        /// Ativo.
        /// </summary>
        /// <remarks>
        /// Sendo "S" para ativo e "N" para desativado.
        /// </remarks>
        public char? Ativo { get; set; }
        
        /// <summary>
        /// InativadoPor.
        /// </summary>
        public string? InativadoPor { get; set; }
        
        /// <summary>
        /// Converte a Request para Model.
        /// </summary>
        /// <returns></returns>
        public ScaArquivosCoresModel GetModel()
        {
            // Both stay null unless the entry is being deactivated, so a null Ativo or any value
            // other than N sends null DtaInativacao and InativadoPor.
            DateTime? dtaInativacao = null;
            string? inativadoPor = null;

            if (Ativo.HasValue)
            {
                // The comparison ignores case, so 'n' also deactivates, although Ativo itself is
                // copied into the model unchanged, lowercase included.
                if (char.ToUpper(Ativo.Value).Equals('N'))
                {
                    // This is the local time of the call, not UTC.
                    dtaInativacao = DateTime.Now;
                    inativadoPor = InativadoPor;
                }
            }

            return new ScaArquivosCoresModel()
            {
                Arquivo = Arquivo,
                NomeArquivo = NomeArquivo,
                DescricaoArquivo = DescricaoArquivo,
                IndicadorEntradaSaida = IndicadorEntradaSaida,
                Ativo = Ativo,
                DtaInativacao = dtaInativacao,
                InativadoPor = inativadoPor
            };
        }
    }
}
