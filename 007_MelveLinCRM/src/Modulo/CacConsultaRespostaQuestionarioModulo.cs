/*
 * Looks up answers to CRM questionnaires and checks a client before returning the client's name.
 * ConsultaRespostaQuestionario first requires at least one filter. It then appends a condition for
 * each filter that is set to a query with named placeholders, binds the values through the base
 * DbContext, and throws 412 rather than return an empty list. ConsultaCliente checks the LGPD
 * block before it reads the client's name.
 */
using MelveLin.DTO.Models.CRM;
using MelveLin.Faturamento.Modulo;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;

namespace MelveLin.CRM.Modulo
{
    public class CacConsultaRespostaQuestionarioModulo : BaseModulo
    {
        /// <summary>
        /// default(IMelveLinDbContext) is null, so the parameterless constructor leaves it to
        /// BaseModulo to supply a context.
        /// </summary>
        public CacConsultaRespostaQuestionarioModulo() : this(default(IMelveLinDbContext))
        {}

        public CacConsultaRespostaQuestionarioModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {}

        public List<CacConsultaRespostaQuestionarioResponse> ConsultaRespostaQuestionario(CacConsultaRespostaQuestionarioResquest request)
        {
            ConsisteFiltro(request);

            var query = @"SELECT
						R.REVENDA Revenda,
						R.QUESTIONARIO Questionario,
						Q.DES_QUESTIONARIO DesQuestionario,
						R.DTA_RESPOSTA DtaResposta,
						R.CLIENTE Cliente,
						R.USUARIO Usuario,
						R.RESPOSTA Resposta,
						R.CONTATO Contato,
						M.DES_MOTIVO DesMotivo
					FROM
						CAC_RESPOSTA R
					INNER JOIN CAC_QUESTIONARIO Q ON
						(R.QUESTIONARIO = Q.QUESTIONARIO
						 and R.EMPRESA = Q.EMPRESA)
					LEFT OUTER JOIN GER_MOTIVO M ON
						(M.EMPRESA = R.EMPRESA
						 and M.REVENDA = R.REVENDA
						 and M.MOTIVO = R.MOTIVO )
					WHERE
						R.EMPRESA = :empresa ";

            if (request.Questionario != null)
            {
                query += " AND R.QUESTIONARIO = :questionario";
            }

            if (request.Cliente != null)
            {
                query += " AND R.CLIENTE = :cliente ";
            }

            // The date range applies only when both ends are set. The values go through
            // PrimeiraHora and UltimaHora before binding, and this changes the caller's request
            // object as well.
            if (request.DataInicial != null && request.DataFinal != null)
            {
                request.DataInicial = request.DataInicial.Value.PrimeiraHora();
                request.DataFinal = request.DataFinal.Value.UltimaHora();
                query += " AND R.DTA_RESPOSTA BETWEEN :DataInicial AND :DataFinal";
            }

            // The comparison is against the character code of 'S'. Any other value, including
            // null, adds MOTIVO IS NULL, so one of the two MOTIVO conditions is always applied.
            if (request.ClientesComMotivo == (int)'S')
            {
                query += " AND R.MOTIVO IS NOT NULL";
            }
            else
            {
                query += " AND R.MOTIVO IS NULL";
            }

            // The parameter object always carries every field. Only the placeholders actually
            // added to the query take their values from it.
            var result = base.DbContext.ObterLista<CacConsultaRespostaQuestionarioResponse>(query, new { request.Empresa, request.Cliente, request.Questionario, request.DataInicial, request.DataFinal });

            if (result.Count == 0)
            {
                // Uses the same message and 412 code as the empty-filter check, so callers cannot
                // tell the two cases apart.
                throw new BeltaroException("Não foi encontrado nenhum Registro com estas informações.", null, 412);
            }

            return result;
        }

        /// <summary>
        /// Throws only when all five filters are null. Any single filter, even ClientesComMotivo
        /// alone, lets the query run.
        /// </summary>
        private static void ConsisteFiltro(CacConsultaRespostaQuestionarioResquest request)
        {
            if (request.Cliente == null)
            {
                if (request.Questionario == null)
                {
                    if (request.DataInicial == null)
                    {
                        if (request.DataFinal == null)
                        {
                            if (request.ClientesComMotivo == null)
                            {
                                throw new BeltaroException("Não foi encontrado nenhum Registro com estas informações.", null, 412);
                            }
                        }
                    }
                }
            }
        }

        public string ConsultaCliente(int empresa, int revenda, int cliente)
        {
            var clienteLgpd = new FatClienteLGPDModulo();
            // The LGPD check comes first, so the name of a blocked client is never read. revenda
            // is used only for this check.
            if (clienteLgpd.ClienteLgpd(empresa, revenda, cliente))
                throw new BeltaroException("Cliente bloqueado conforme Função 832 (LGPD) em Faturamento - Manutenção Clientes - Cadastro de Clientes, aba [Dados Adicionais], botão [LGPD].", null, 412);

            var clienteNome = new FatClienteModulo().ObterClienteNome(cliente, null);

            // A null or empty name is reported as no client selected. A client that is not found
            // surfaces the same way.
            if (string.IsNullOrEmpty(clienteNome))
            {
                throw new BeltaroException("Não existe cliente selecionado", null, 412);
            }
            else
            {
                return clienteNome;
            }
        }
    }
}
