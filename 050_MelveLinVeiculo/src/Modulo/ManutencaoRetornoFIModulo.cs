/*
 * Supplies read-only data for maintaining the returns tied to one negotiation of a vehicle
 * proposal. ObterDadosProposta builds the proposal header from one joined query and then fills in
 * the model description and client name with follow-up lookups. It bundles that header with the
 * negotiation's VEI_RETORNO rows from ListarPropostaVeiRetornoFI and the GerMotivoModulo list.
 * ObterParametrosTela picks a single integration mode from the products released for the company.
 * It also turns the user's permitted return types from ListarTipoRetorno into an SQL filter
 * fragment. ListarReceitasDespesas reads the VEI_RETORNO_CONTA rows of one return sequence for one
 * entry type.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulo;
using MelveLin.Infra.Modulos;
using MelveLin.Seguranca.Modulo;
using RestSharp.Extensions;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Veiculo.Modulo
{
    public class ManutencaoRetornoFIModulo : BaseModulo
    {
        #region Métodos Públicos

        #region Leitura

        public ManutencaoRetornoFIModel ObterDadosProposta(DadosPropostaRequestModel request)
        {
            // The query starts at CAC_CONTATO and inner-joins VEI_PROPOSTA and VEI_NEGOCIACAO, so
            // a proposal is found only if its contact row exists. Vendor, vehicle, model and
            // VEI_SITUACAO are left joins and may come back null. AceitaLancamento takes
            // S.ACEITA_LANCAMENTO only when TIPO_VENDA is 'N' and is 'S' otherwise. Cancelada is
            // 'S' only when P.SITUACAO is '8'.
            const string sql = @"SELECT P.PROPOSTA Proposta, 
                                       N.NEGOCIACAO Negociacao,                                         
                                       C.CLIENTE Cliente,  
                                       P.VEICULO Veiculo,
                                       V.VAL_COMISSAO_CONCESSIONARIA Bonus, 
                                       V.REVENDA_ORIGEM RevendaOrigem,
                                       S.LOCALIZACAO Localizacao,
                                       P.VENDEDOR Vendedor, 
                                       E.NOME NomeVendedor,
                                       M.DES_MODELO DesModelo,
                                       CASE P.TIPO_VENDA 
                                            WHEN 'N' THEN S.ACEITA_LANCAMENTO
                                            ELSE 'S'
                                       END AceitaLancamento,
                                       CASE WHEN P.SITUACAO = '8' 
                                            THEN 'S'
                                            ELSE 'N'
                                        END Cancelada 
                                  FROM CAC_CONTATO C
                                 INNER JOIN VEI_PROPOSTA P ON (C.EMPRESA     = P.EMPRESA 
                                                               AND C.REVENDA = P.REVENDA 
                                                               AND C.CONTATO = P.CONTATO)
                                        INNER JOIN VEI_NEGOCIACAO N ON (P.EMPRESA      = N.EMPRESA 
                                                                        AND P.REVENDA  = N.REVENDA 
                                                                        AND P.PROPOSTA = N.PROPOSTA)
                                        LEFT OUTER JOIN FAT_VENDEDOR E ON (P.EMPRESA      = E.EMPRESA 
                                                                           AND P.REVENDA  = E.REVENDA 
                                                                           AND P.VENDEDOR = E.VENDEDOR)
                                        LEFT OUTER JOIN VEI_VEICULO V ON (P.EMPRESA     = V.EMPRESA 
                                                                          AND P.VEICULO = V.VEICULO)
                                        LEFT OUTER JOIN VEI_MODELO M ON (V.EMPRESA     = M.EMPRESA 
                                                                         AND V.MODELO  = M.MODELO)
                                        LEFT OUTER JOIN VEI_SITUACAO S ON (V.EMPRESA      = S.EMPRESA 
                                                                           AND V.SITUACAO = S.SITUACAO)
                                        WHERE N.EMPRESA    = :Empresa 
                                          AND N.REVENDA    = :Revenda
                                          AND N.PROPOSTA   = :Proposta
                                          AND N.NEGOCIACAO = :Negociacao";

            // The request object supplies the :Empresa, :Revenda, :Proposta and :Negociacao values
            // used by the WHERE clause.
            var retorno = this.DbContext.Obter<CabecalhoPropostaFIModel>(sql, request);

            // No row means this proposal and negotiation pair is not on file, and the caller gets
            // a BeltaroException carrying HTTP status 412.
            if (retorno == null)
                throw new BeltaroException("Proposta de compra de veículo inexistente.", httpStatusCode: 412);

            // When a vehicle is set, DesModelo is read again with its own query, and the result
            // overwrites the DES_MODELO value the main query already selected.
            if (retorno.Veiculo.HasValue())
            {
                const string sqlModelo = @"SELECT M.DES_MODELO
                               FROM VEI_VEICULO V,
                                    VEI_MODELO  M 
                              WHERE V.EMPRESA = M.EMPRESA 
                                AND V.MODELO   = M.MODELO 
                                AND V.VEICULO  = :Veiculo 
                                AND V.EMPRESA  = :Empresa";

                retorno.DesModelo = this.DbContext.ObterScalar<string>(sqlModelo, new { Veiculo = retorno.Veiculo, Empresa = request.Empresa });
            }
            else 
            {
                // Without a vehicle, AceitaLancamento is forced to 'S'. For example, a TIPO_VENDA
                // 'N' proposal with no vehicle gets a null S.ACEITA_LANCAMENTO from the left join,
                // and this line replaces it with 'S'.
                retorno.AceitaLancamento = 'S';
            }

            // The client name comes from FatClienteModulo rather than from the main query, and the
            // call is skipped when Cliente is null.
            if (retorno.Cliente.HasValue)
            {
                retorno.NomeCliente = new FatClienteModulo().ObterClienteNome(retorno.Cliente.Value);
            }

            // The return rows use the same four key values as the header, taken from the request
            // rather than from the row just read.
            var propostaVeiRetornoFILista = ListarPropostaVeiRetornoFI(
                request.Empresa, 
                request.Revenda, 
                request.Proposta,
                request.Negociacao);

            // The reason list is loaded for the request's Empresa and Revenda, with null as the
            // third argument.
            var motivoVendaPerdidaLista = new GerMotivoModulo().RetornaListaGerMotivo(request.Empresa, request.Revenda, null);

            return new ManutencaoRetornoFIModel() { 
                CabecalhoProposta = retorno, 
                MotivoVendaPerdidaLista = motivoVendaPerdidaLista, 
                PropostaVeiRetornoFILista = propostaVeiRetornoFILista
            };
        }

        /// <summary>
        /// Returns the account lines of a single return, keyed by empresa, revenda, proposta,
        /// negociacao and sequencia, and limited to one TIPO_LCTO value passed as a char. The rows
        /// come back unordered.
        /// </summary>
        public List<ReceitaDespesaPropostaFIModel> ListarReceitasDespesas(
            int empresa, int revenda, int proposta, 
            int negociacao, int sequencia, char tipo)
        {
            const string sql = @"SELECT CONTA Conta,
                                       DES_CONTA Descricao,
                                       VALOR Valor
                                  FROM VEI_RETORNO_CONTA 
                                 WHERE EMPRESA    = :empresa 
                                   AND REVENDA    = :revenda 
                                   AND PROPOSTA   = :proposta 
                                   AND NEGOCIACAO = :negociacao 
                                   AND SEQUENCIA  = :sequencia 
                                   AND TIPO_LCTO  = :tipo";

            return this.DbContext.ObterLista<ReceitaDespesaPropostaFIModel>(sql, new
            {
                empresa,
                revenda,
                proposta,
                negociacao,
                sequencia,
                tipo,
            });
        }

        public ManutencaoRetornoFITelaParamResponseModel ObterParametrosTela(int empresa, int revenda, int usuario)
        {
            var parametrosTela = new ManutencaoRetornoFITelaParamResponseModel();
            
            // The product checks below read veiParametro.Empresa rather than the empresa argument,
            // so they follow the company stored on the parameter record.
            var veiParametro = new VeiParametroModulo().ObterVeiParametro(empresa, revenda);

            bool fipModuloAtivo = ChaveMelveLinModulo.ProdutoLiberado(veiParametro.Empresa, "FIP");

            bool fibModuloAtivo = ChaveMelveLinModulo.ProdutoLiberado(veiParametro.Empresa, "FIB");

            bool fi2ModuloAtivo = ChaveMelveLinModulo.ProdutoLiberado(veiParametro.Empresa, "FI2");

            bool fiaModuloAtivo = ChaveMelveLinModulo.ProdutoLiberado(veiParametro.Empresa, "FIA");

            // The products are checked in a fixed precedence of FIP, FIB, FI2, FIA, and the first
            // one released decides the mode. For example, with both FIB and FIA released, FIB
            // wins. If ChaveFib is then empty, the mode is Nenhuma and the code does not fall
            // through to FIA.
            if (fipModuloAtivo)
            {
                parametrosTela.IPvIntegracaoFI = (int)IntegracaoFI.FIP;
            }
            else if (fibModuloAtivo)
            {
                if (veiParametro.ChaveFib.HasValue())
                {
                    parametrosTela.IPvIntegracaoFI = (int)IntegracaoFI.FIB;
                }
                else
                {
                    parametrosTela.IPvIntegracaoFI = (int)IntegracaoFI.Nenhuma;
                }
            }
            else if (fi2ModuloAtivo)
            {
                parametrosTela.IPvIntegracaoFI = (int)IntegracaoFI.FI2;
            }
            else if (fiaModuloAtivo)
            {
                // An empty UsaIntegracaoAvonale flag is treated as no integration.
                if (veiParametro.UsaIntegracaoAvonale == 'S')
                {
                    parametrosTela.IPvIntegracaoFI = (int)IntegracaoFI.FIA;
                }
                else
                {
                    parametrosTela.IPvIntegracaoFI = (int)IntegracaoFI.Nenhuma;
                }
            }
            else
            {
                parametrosTela.IPvIntegracaoFI = (int)IntegracaoFI.Nenhuma;
            }

            // Only the FIA mode sets the checkbox text and makes it visible. In every other mode
            // these two properties keep whatever the new response model starts with.
            if (parametrosTela.IPvIntegracaoFI == (int)IntegracaoFI.FIA)
            {
                parametrosTela.CbIntegracaoFIBTexto = "Integração F&I Avonale";

                parametrosTela.CbIntegracaoFIBVisible = true;
            }

            parametrosTela.TipoRetornoLista = ListarTipoRetorno(empresa, usuario);

            var listaPermissaoDosTiposRetorno = "";

            if (parametrosTela.TipoRetornoLista.Any())
            {
                // The codes are joined into a list with a leading comma. For example, types A and
                // B give ",'A','B'", and Substring(1) below drops the first comma to form
                // TIPO_RETORNO IN ('A','B').
                listaPermissaoDosTiposRetorno = parametrosTela.TipoRetornoLista
                .Aggregate("", (current, tipoRetorno) => current + ",'" + tipoRetorno.TipoRetorno.ToString() + "'");
            }
            
            // When the user has no permitted types, the string stays empty and the else branch
            // runs.
            if (listaPermissaoDosTiposRetorno.HasValue())
            {
                parametrosTela.PermissaoFiltro = "TIPO_RETORNO IN (" + listaPermissaoDosTiposRetorno.Substring(1) + ")";
            }
            else
            {
                // With no permitted types, the filter matches only rows whose TIPO_RETORNO equals
                // a single space.
                parametrosTela.PermissaoFiltro = "TIPO_RETORNO = ' '";
            }

            return parametrosTela;
        }

        /// <summary>
        /// Returns the return types assigned to the user in VEI_TIPO_RETORNO_USUARIO. The join
        /// matches on company only, not revenda, and DISTINCT collapses repeated assignments of the
        /// same type.
        /// </summary>
        public List<CbTipoRetorno> ListarTipoRetorno(int empresa, int usuario)
        {
            const string query = @"SELECT DISTINCT T.TIPO_RETORNO TipoRetorno, 
                                       T.DES_TIPO_RETORNO DesTipoRetorno 
                                  FROM VEI_TIPO_RETORNO_USUARIO U, VEI_TIPO_RETORNO T 
                                 WHERE U.EMPRESA = T.EMPRESA 
                                   AND U.TIPO_RETORNO = T.TIPO_RETORNO
                                   AND U.EMPRESA = :empresa 
                                   AND U.USUARIO = :usuario";

            return this.DbContext.ObterLista<CbTipoRetorno>(query, new { empresa, usuario });
        }

        /// <summary>
        /// The inner join to VEI_TIPO_RETORNO leaves out returns whose type has no row there. The
        /// left join to FAT_CLIENTE keeps returns without a matching client, with NOME null. There
        /// is no ORDER BY, and unlike the other queries here the columns carry no aliases.
        /// </summary>
        public List<PropostaVeiRetornoFIModel> ListarPropostaVeiRetornoFI(int empresa, int revenda, int proposta, int negociacao)
        {
            const string sql = @"SELECT VR.SEQUENCIA,
                                       VR.CLIENTE,
                                       CL.NOME,
                                       TR.DES_TIPO_RETORNO,
                                       VR.RECEITAS,
                                       VR.DESPESAS,
                                       VR.VAL_RETORNO,
                                       VR.DES_SITUACAO,
                                       VR.NUMERO_NOTA_FISCAL,
                                       VR.SERIE_NOTA_FISCAL
                                  FROM VEI_RETORNO VR
                                  INNER JOIN VEI_TIPO_RETORNO TR ON (VR.EMPRESA          = TR.EMPRESA
                                                                     AND VR.TIPO_RETORNO = TR.TIPO_RETORNO) 
                                   LEFT JOIN FAT_CLIENTE CL ON (VR.EMPRESA     = CL.EMPRESA
                                                                AND VR.CLIENTE = CL.CLIENTE)
                                  WHERE VR.EMPRESA    = :empresa 
                                    AND VR.REVENDA    = :revenda
                                    AND VR.PROPOSTA   = :proposta
                                    AND VR.NEGOCIACAO = :negociacao";

            return this.DbContext.ObterLista<PropostaVeiRetornoFIModel>(sql, new
            {
                empresa,
                revenda,
                proposta,
                negociacao
            });
        }
        #endregion

        #endregion
    }
}
