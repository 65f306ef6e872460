/*
 * Inserts one row into SCA_CLASSIFICACAO_IDEAL_PECA from a ScaSegmentoEadModel. Each data field is
 * paired with an error-code column, from COD_ERRO01 to COD_ERRO07, and the result is reported as a
 * Portuguese message.
 */
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Scania.Cores;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using System.Data;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
	public class ScaArquivoEnvpedModulo : BaseModulo
    {
        public string SalvarItem(ScaSegmentoEadModel itemClassificacao, IDbTransaction transaction = null)
        {
            // The placeholders are built with nameof, so renaming a model property also renames
            // its parameter and keeps it matched to the object Dapper reads. Column and property
            // names differ in places: NUMERO_DN takes CodConc, PEDIDO takes ScaPedido,
            // COD_TRANSPORTADORA takes Transportadora and ORDEM_SERVICO takes NroOs. The error
            // columns take CodigoErro1 to CodigoErro7 in order, and the VALUES list must stay in
            // the same order as the column list.
            var sql = $@"
                INSERT INTO SCA_CLASSIFICACAO_IDEAL_PECA (
                        SEGMENTO,
                        NUMERO_DN,
                        COD_ERRO01,
                        PEDIDO,
                        COD_ERRO02,
                        CARACTERISTICA_PEDIDO,
                        COD_ERRO03,
                        VIA_TRANSPORTE,
                        COD_ERRO04,
                        COD_TRANSPORTADORA,
                        COD_ERRO05,
                        ORDEM_SERVICO,
                        COD_ERRO06,
                        CHASSI_MOTOR,
                        COD_ERRO07
                    )
                VALUES (
                        
                        :{nameof(itemClassificacao.Segmento)},
                        :{nameof(itemClassificacao.CodConc)},
                        :{nameof(itemClassificacao.CodigoErro1)},
                        :{nameof(itemClassificacao.ScaPedido)},
                        :{nameof(itemClassificacao.CodigoErro2)},
                        :{nameof(itemClassificacao.CaracteristicaPedido)},
                        :{nameof(itemClassificacao.CodigoErro3)},
                        :{nameof(itemClassificacao.ViaTransporte)},
                        :{nameof(itemClassificacao.CodigoErro4)},
                        :{nameof(itemClassificacao.Transportadora)},
                        :{nameof(itemClassificacao.CodigoErro5)},
                        :{nameof(itemClassificacao.NroOs)},
                        :{nameof(itemClassificacao.CodigoErro6)},
                        :{nameof(itemClassificacao.ChassiMotor)},
                        :{nameof(itemClassificacao.CodigoErro7)}
                )";
            // Exceptions from the insert are not caught here. When no exception occurs, only a
            // zero row count yields "Nenhum registro foi gravado".
            var retorno = DbContext.Execute(sql, itemClassificacao, transaction);

            if (retorno > 0)
            {
                return $"Registro gravado com sucesso";
            }
            else
            {
                return $"Nenhum registro foi gravado";
            }
        }
    }


}
