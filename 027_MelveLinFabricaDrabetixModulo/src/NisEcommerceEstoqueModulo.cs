using System.Data;
using MelveLin.DTO.Models.Fabrica.Drabetix;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Fabrica.Drabetix.Modulo
{
    /// <summary>
    /// Stock rows sent to the online store (NIS_ECOMMERCE_ESTOQUE).
    /// </summary>
    public class NisEcommerceEstoqueModulo : BaseModulo
    {
        /// <summary>
        /// Takes a shared context so the row is written on the caller's connection; null lets the
        /// base class obtain its own.
        /// </summary>
        public NisEcommerceEstoqueModulo(IMelveLinDbContext dbContext)
            : base(dbContext)
        {
        }

        /// <summary>
        /// Inserts the stock row as given (its sequence, inclusion date and send flag are set by
        /// the caller).
        /// </summary>
        public void CriaRegistroNisEcommerceEstoque(NisEcommerceEstoqueModel registro, IDbTransaction transaction = null)
        {
            string sql = @"INSERT INTO NIS_ECOMMERCE_ESTOQUE
                                (EMPRESA,
                                 REVENDA,
                                 CHASSI,
                                 SEQUENCIA_EST_ECOM,
                                 VEICULO,
                                 DTA_INCLUSAO,
                                 TIPO,
                                 DISPONIVEL,
                                 PRECO_ECOMMERCE,
                                 TIPO_RESERVA,
                                 DTA_ENTRADA_ESTOQUE,
                                 EIM,
                                 COD_COR,
                                 ANO_FABRICACAO,
                                 ANO_MODELO,
                                 STATUS_ENVIO,
                                 MENSAGEM,
                                 PRECO_ATUALIZADO_NDI,
                                 DESC_REGISTRO)
                           VALUES
                                (:Empresa,
                                 :Revenda,
                                 :Chassi,
                                 :SequenciaEstEcom,
                                 :Veiculo,
                                 :DtaInclusao,
                                 :Tipo,
                                 :Disponivel,
                                 :PrecoEcommerce,
                                 :TipoReserva,
                                 :DtaEntradaEstoque,
                                 :Eim,
                                 :CodCor,
                                 :AnoFabricacao,
                                 :AnoModelo,
                                 :StatusEnvio,
                                 :Mensagem,
                                 :PrecoAtualizadoNdi,
                                 :DescRegistro)";

            DbContext.Execute(sql, registro, transaction);
        }
    }
}
