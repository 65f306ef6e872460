/*
 * Both methods query GER_REVENDA for rows of the same empresa and client whose revenda number
 * differs from the one given, taking the :Empresa, :Revenda, :Cliente and :TipoTransacao values
 * from the request object. The first method turns that into a yes/no flag and the second returns
 * the matching row.
 */
using System;
using MelveLin.DTO.Models.Contabilidade.AtivoFixo;
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;

namespace MelveLin.Geral.Modulos
{
    public partial class GerRevendaModulo : BaseModulo
    {
        /// <summary>
        /// Returns true only when the scalar read is 1. That needs both a matching GER_REVENDA row
        /// and a FAT_TIPO_TRANSACAO row for the type with UTILIZA_CONTROLE_PATRIMONIAL = 'S'. The
        /// EXISTS test is not tied to the outer row, so it checks the transaction type on its own.
        /// </summary>
        public bool ExibeTabControlePatrimonial(ExibeTabRequestModel request)
        {
            return DbContext.ExecuteScalar<int>(@" SELECT  1 Habilita
                                                    FROM    GER_REVENDA
                                                    WHERE   EMPRESA = :Empresa
                                                    AND     REVENDA <> :Revenda
                                                    AND     CLIENTE = :Cliente
                                                    AND     EXISTS( SELECT  1
                                                                    FROM    FAT_TIPO_TRANSACAO
                                                                    WHERE   TIPO_TRANSACAO = :TipoTransacao
                                                                    AND     UTILIZA_CONTROLE_PATRIMONIAL = 'S')"
                                                    , request).Equals(1);
        }

        /// <summary>
        /// The column aliases map EMPRESA, REVENDA and RAZAO_SOCIAL onto the model's properties.
        /// </summary>
        public RevendaAquisicaoModel RevendaAquisicao(RevendaAquisicaoRequest request)
        {
            return DbContext.Obter<RevendaAquisicaoModel>(@"   SELECT  EMPRESA Empresa,
                                                                        REVENDA Revenda,
                                                                        RAZAO_SOCIAL RazaoSocial
                                                                FROM    GER_REVENDA
                                                                WHERE   EMPRESA = :Empresa
                                                                AND     REVENDA <> :Revenda
                                                                AND     CLIENTE = :Cliente", request);

        }

    }
}
