/*
 * Turns a new file registration into a ScaArquivosCoresModel that starts active and has no
 * inactivation data.
 */
using MelveLin.DTO.Models.Fabrica.Scania;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaCadastrarArquivoRequest: ScaArquivosCoresRequestBase
    {
        /// <summary>
        /// CadastradoPor.
        /// </summary>
        public string CadastradoPor { get; set; }
        
        /// <summary>
        /// Converte a Request para Model.
        /// </summary>
        /// <returns></returns>
        public ScaArquivosCoresModel GetModel()
        {
            // DtaCadastro takes the local DateTime.Now at each call, so two calls give different
            // timestamps. Ativo is fixed at 'S' and the inactivation fields at null.
            return new ScaArquivosCoresModel()
            {
                Arquivo = Arquivo,
                NomeArquivo = NomeArquivo,
                DescricaoArquivo = DescricaoArquivo,
                IndicadorEntradaSaida = IndicadorEntradaSaida,
                Ativo = 'S',
                DtaCadastro = DateTime.Now,
                CadastradoPor = CadastradoPor,
                DtaInativacao = null,
                InativadoPor = null,
            };
        }
    }
}
