using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
    /// <summary>
    /// Módulo de acesso a dados das Aplicações CIG (cadastro importado do RENNOTIA) e dos CIGs
    /// pendentes de envio.
    /// </summary>
    public class RennotiaAplicacaoCigModulo : BaseModulo
    {
        /// <summary>
        /// Construtor principal
        /// </summary>
        /// <param name="dbContext">Contexto de banco de dados.</param>
        public RennotiaAplicacaoCigModulo(IMelveLinDbContext dbContext)
            : base(dbContext)
        {
        }

        /// <summary>
        /// Reads the CIG application service address configured for the request's company and
        /// branch.
        /// </summary>
        public string ObterUrl(RennotiaParametroAgendamentoAplicacaoCigModel request)
        {
            string query =
                @"SELECT P.URL_APLICACAO_CIG 
                    FROM RENNOTIA_PARAMETRO P 
                    WHERE P.EMPRESA = :Empresa
	                    AND P.REVENDA = :Revenda";

            return this.DbContext.ExecuteScalar<string>(query, new { request.Empresa, request.Revenda });
        }

        /// <summary>
        /// Verifica se um registro existe.
        /// </summary>
        /// <param name="registro">Registro a ser verificado.</param>
        /// <returns>True se o registro existir ou se os parâmetros forem inválidos, senão retorna false.</returns>
        public bool RemoverRegistro(RennotiaAplicacaoCigModel registro)
        {
            if (registro == null || String.IsNullOrWhiteSpace(registro.IdAplicacaoCig))
            {
                return true;
            }

            string query =
                @"SELECT 1 
                    FROM RENNOTIA_APLICACAO_CIG M 
                    WHERE M.ID_APLICACAO_CIG = :IdAplicacaoCig";

            int? aplicacaoExiste = this.DbContext.ExecuteScalar<int?>(query, new { registro.IdAplicacaoCig });

            return (aplicacaoExiste.GetValueOrDefault() == 1);
        }

        /// <summary>
        /// Cria um registro de aplicação CIG.
        /// </summary>
        /// <param name="registro">Registro contendo os dados da aplicação CIG.</param>
        /// <param name="transaction">Transação do banco de dados.</param>
        /// <returns>Mensagem indicando se um registro foi gravado.</returns>
        public string CriarRegistro(RennotiaAplicacaoCigModel registro, IDbTransaction transaction)
        {
            if (registro == null || String.IsNullOrWhiteSpace(registro.IdAplicacaoCig))
            {
                return "Nenhum registro foi gravado, parâmetros inválidos.";
            }

            string sql =
                @"INSERT INTO RENNOTIA_APLICACAO_CIG (
							ID_APLICACAO_CIG,
							EMPRESA,
							REVENDA,
							SITUACAO,
							DESCRICAO,
							CODIGO,
							DATA_CRIACAO,
							DATA_IMPORTACAO)
						VALUES (
							:IdAplicacaoCig,
							:Empresa,
							:Revenda,
							:Situacao,
							:Descricao,
							:Codigo,
							:DataCriacao,
							:DataImportacao)";

            int linhasAfetadas = this.DbContext.Execute(sql, new
            {
                registro.IdAplicacaoCig,
                registro.Empresa,
                registro.Revenda,
                registro.Situacao,
                registro.Descricao,
                registro.Codigo,
                registro.DataCriacao,
                registro.DataImportacao
            }, transaction);

            if (linhasAfetadas > 0)
            {
                return "Registro gravado com sucesso.";
            }

            return "Nenhum registro foi gravado.";
        }

        /// <summary>
        /// Obter lista de aplicações CIG ativas ordenada pela descrição.
        /// </summary>
        /// <returns>Retorna a lista de Aplicações CIG</returns>
        public List<TipoGenericoModel> ObterLista(int Empresa, int Revenda)
        {
            string query = @"
                            SELECT M.ID_APLICACAO_CIG Codigo, M.DESCRICAO Descricao 
                                                    FROM RENNOTIA_APLICACAO_CIG M 
                                                    WHERE UPPER ( COALESCE( M.SITUACAO, 'ATIVO' ) ) LIKE 'ATIVO%'
						                                    AND M.EMPRESA = :Empresa
						                                    AND M.REVENDA = :Revenda
                                                    ORDER BY M.DESCRICAO ";

            return DbContext.ObterLista<TipoGenericoModel>(query, new { Empresa, Revenda });
        }

        /// <summary>
        /// CIGs da empresa/revenda marcados para transmitir (TRANSMITIR = 'S'), com o chassi do
        /// veículo, o início da garantia (data de entrega da ficha de seguimento) e os ids do
        /// RENNOTIA escolhidos no CIG.
        /// </summary>
        public List<RennotiaAplicacaoCigPostModel> GetAplicacaoCigRennotiaPendente(RennotiaParametroAgendamentoAplicacaoCigPostModel request)
        {
            string query = @"SELECT VV.CHASSI Chassi,
                                    OFI.DTA_ENTREGA DataInicioGarantia,
                                    MC.NUMERO_CIG NumeroCig,
                                    MC.NUM_TRANSMISSAO NumeroDaTransmissao,
                                    MC.ID_CIG_RENNOTIA CigRennotiaString,
                                    MC.ID_APLICACAO_CIG AplicacaoId,
                                    MC.ID_IMPLEMENTO ImplementoId,
                                    MC.ID_SEG_MERCADO SegmentoDeMercadoId,
                                    MC.ID_SEVERIDADE SeveridadeId,
                                    MC.ID_TIPO_USO TipoDeUsoId
                               FROM RENNOTIA_CIG MC
                              INNER JOIN VEI_VEICULO VV ON
                                    VV.EMPRESA = MC.EMPRESA
                                    AND VV.VEICULO = MC.VEICULO
                               LEFT JOIN OFI_FICHA_SEGUIMENTO OFI ON
                                    OFI.CHASSI = VV.CHASSI
                              WHERE MC.EMPRESA = :Empresa
                                AND MC.REVENDA = :Revenda
                                AND MC.TRANSMITIR = 'S'
                              ORDER BY MC.NUMERO_CIG";

            return DbContext.ObterLista<RennotiaAplicacaoCigPostModel>(query, new { request.Empresa, request.Revenda });
        }
    }
}
