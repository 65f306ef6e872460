using MelveLin.DTO.Interfaces.Veiculos;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.Infra.Modulos;
using System.Data;

namespace MelveLin.Veiculo.Modulo
{
    public partial class VeiVeiculoModulo : BaseModulo, IVeiVeiculoModulo
    {
        /// <summary>
        /// Altera o status do veículo na integração do RENNOTIA: marca o veículo (pelo chassi, enviado
        /// como SmSequentialCode) como enviado e guarda o id do item da cotação gerado no RENNOTIA.
        /// </summary>
        /// <param name="quoteDetail">Item da cotação devolvido pelo RENNOTIA</param>
        /// <param name="transaction">Transação do banco de dados</param>
        public string AlterarStatusVeiculoEnvioRennotia(QuoteDetailDto quoteDetail, IDbTransaction transaction = null)
        {
            string sqlUpdate = @"   UPDATE VEI_VEICULO
                            SET ENVIO_RENNOTIA = 'S'
                                , VEICULO_RENNOTIA = :VeiculoRennotia
                            WHERE CHASSI = :Chassi";

            if (DbContext.Execute(sqlUpdate, new { VeiculoRennotia = quoteDetail.QuoteDetailId?.ToString(), Chassi = quoteDetail.SmSequentialCode }, transaction) > 0)
            {
                return "Registro alterado com sucesso.";
            }

            return "Nenhum registro foi alterado.";
        }
    }
}
