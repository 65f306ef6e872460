/*
 * Fiscal lookups used when invoicing. RetornaCodTributacao maps a tax code to the one configured
 * for the client's state and category, optionally refined by NCM range. EnquadramentoIPI tells
 * whether a client is the one registered for an IPI classification. RetornaCstPisCofins finds the
 * PIS/COFINS code for an operation, falling back to the "F" row. All three embed their values in
 * SQL text, doubling single quotes in text values, and only the first can run inside the caller's
 * transaction.
 */
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.SisLog;
using MelveLin.Infra.Modulos;
using MelveLin.SisLog.Modulo;
using MelveLin.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelveLin.Geral
{
    public partial class FuncoesGerais : BaseModulo
    {
        /// <summary>
        /// Returns CodTributacao unchanged unless a client is given and a mapping row matches.
        /// CodigoBeneficioFiscal is written only when a row supplies it, so otherwise the caller's
        /// value survives.
        /// </summary>
        public int RetornaCodTributacao(int Empresa, int Revenda, string TipoTransacao, int CodTributacao, ref string CodigoBeneficioFiscal, long CodCliente, long? Ncm, int IndicadorPresenca, IDbTransaction dbTransaction = null)
        {
            int CodigoTributacao = CodTributacao;
            string UFClienteFornecedor = "";
            string tipoTransacaoSql = TipoTransacao?.Replace("'", "''");

            // A CodCliente of 0 skips every lookup, so the original code is returned and only the
            // log call runs.
            if (CodCliente != 0)
            {
                // se o cliente for cadastrado ... comparo a UF Ent ou Cob do cliente com a UF da Revenda para trocar o CFOP 
                string query = $@"select USAR_PER_ACRESCIMO_PARTILHA
                                  from GER_REVENDA
                                 where EMPRESA = {Empresa}
                                   and REVENDA = {Revenda} ";

                char? UsarPerAcrescimoPartilha = DbContext.ObterScalar<char?>(query, new { }, dbTransaction);

                query = $@"select UF
                          from GER_REVENDA
                         where EMPRESA = {Empresa}
                           and REVENDA = {Revenda} ";

                string UFRevenda = DbContext.ObterScalar<string>(query, new { }, dbTransaction);

                query = $@"SELECT UF_ENTREGA as UfEntrega,
                                UF_COBRANCA as UfCobranca,
                                CATEGORIA as Categoria,
                                ENDERECO_MALA as EnderecoMala
                           FROM FAT_CLIENTE
                          WHERE CLIENTE = {CodCliente} ";

                UfCategoriaModel ufCategoria = DbContext.Obter<UfCategoriaModel>(query, new { }, dbTransaction);

                if (ufCategoria != null)
                {
                    // The client's state is the billing UF when EnderecoMala is 2 and that UF is
                    // filled, otherwise the delivery UF when filled, otherwise empty. Example:
                    // EnderecoMala 2 with UfCobranca "SP" and UfEntrega "RJ" picks "SP".
                    if (ufCategoria.EnderecoMala == 2 && !string.IsNullOrEmpty(ufCategoria.UfCobranca)) { UFClienteFornecedor = ufCategoria.UfCobranca; }
                    else if (!string.IsNullOrEmpty(ufCategoria.UfEntrega)) { UFClienteFornecedor = ufCategoria.UfEntrega; }

                    // Se utilizar % Acrescimo Partilha e a UF Ent ou Cob é diferente da UF da Revenda, uso a UF da Revenda
                    if (UFRevenda != UFClienteFornecedor
                        && IndicadorPresenca == 1
                        && UsarPerAcrescimoPartilha == 'S')
                    {
                        UFClienteFornecedor = UFRevenda;
                    }

                    string ufSql = UFClienteFornecedor?.Replace("'", "''");

                    // Both mapping lookups match on the original CodTributacao, never on a code
                    // already replaced, and a null client category is matched as 0.
                    query = $@"SELECT CODIGO_TRIBUTACAO as CodigoTributacao,
                                    COD_BENEF_FISCAL as CodBenefFiscal
                               FROM FAT_REF_CODIGO_FISCAL
                              WHERE EMPRESA = {Empresa}
                                AND REVENDA = {Revenda}
                                AND TIPO_TRANSACAO = '{tipoTransacaoSql}'
                                AND UF = '{ufSql}'
                                AND CATEGORIA = {ufCategoria.Categoria ?? 0}
                                AND CODIGO_TRIBUTACAO_ORI = {CodTributacao} ";

                    BeneficioFiscalModel beneficioModel = DbContext.Obter<BeneficioFiscalModel>(query, new { }, dbTransaction);

                    // A row with a negative code leaves both outputs untouched; otherwise a
                    // matching row replaces the tax code and the benefit code, even when the
                    // benefit code is empty.
                    if (beneficioModel != null && beneficioModel.CodigoTributacao >= 0)
                    {
                        CodigoTributacao = beneficioModel.CodigoTributacao;
                        CodigoBeneficioFiscal = beneficioModel.CodBenefFiscal;
                    }

                    // A positive NCM adds a lookup by NCM range that overrides the first result.
                    // Its code applies when it is 0 or more, and its benefit code only when
                    // non-empty, so an empty one there keeps the benefit found above.
                    if ((Ncm ?? -1) > 0)
                    {
                        query = $@"SELECT COD_TRIBUTACAO_DEST as CodigoTributacao,
                                        COD_BENEF_FISCAL as CodBenefFiscal
                                   FROM FAT_REF_NCM_COD_TRIB
                                  WHERE EMPRESA = {Empresa}
                                    AND REVENDA = {Revenda}
                                    AND {Ncm} between NCM_INICIAL AND NCM_FINAL
                                    AND TIPO_TRANSACAO = '{tipoTransacaoSql}'
                                    AND UF = '{ufSql}'
                                    AND CATEGORIA = {ufCategoria.Categoria ?? 0}
                                    AND COD_TRIBUTACAO_ORI = {CodTributacao} ";

                        beneficioModel = DbContext.Obter<BeneficioFiscalModel>(query, new { }, dbTransaction);

                        if (beneficioModel != null)
                        {
                            if (beneficioModel.CodigoTributacao >= 0) { CodigoTributacao = beneficioModel.CodigoTributacao; }
                            if (!string.IsNullOrEmpty(beneficioModel.CodBenefFiscal)) { CodigoBeneficioFiscal = beneficioModel.CodBenefFiscal; }
                        }
                    }
                }
            }

            // Every call, including the CodCliente 0 path, logs the filters and the resulting code
            // as JSON with Alerta severity, and the method returns without awaiting the log call.
            SisLogSingleton.GravarLogAsync(new SisLogBaseModel
            {
                Descricao = $"{nameof(FuncoesGerais)}.{nameof(RetornaCodTributacao)}: {Newtonsoft.Json.JsonConvert.SerializeObject(new { filtros = new { Empresa, Revenda, TipoTransacao, CodTributacao, CodCliente, Ncm, IndicadorPresenca }, CodigoTributacao })}",
                Processo = EnumListaProcessos.Fiscal,
                Operacao = 2
            }, EnumListaSeveridades.Alerta);

            return CodigoTributacao;
        }

        /// <summary>
        /// True only when the FAT_ENQUADRAMENTO_IPI row for the company, revenda, transaction type
        /// and tax code has a cliente above 0 that equals CodCliente, so a CodCliente of 0 always
        /// gives false.
        /// </summary>
        public static bool EnquadramentoIPI(int Empresa, int Revenda, string TipoTransacao, int CodigoTributacao, int CodCliente)
        {
            bool retorno = false;
            string tipoTransacaoSql = TipoTransacao?.Replace("'", "''");

            string Query = $@"select cliente
                              from FAT_ENQUADRAMENTO_IPI
                             where EMPRESA = {Empresa}
                               and REVENDA = {Revenda}
                               and TIPO_TRANSACAO = '{tipoTransacaoSql}'
                               and CODIGO_TRIBUTACAO = {CodigoTributacao} ";

            int iCliente = Conexao.GetInstance().GetScalar<int>(Query);

            if (iCliente > 0 && iCliente == CodCliente) { retorno = true; }

            return retorno;
        }

        /// <summary>
        /// Matches the operation by company, revenda, transaction type, CFOP, person type and the
        /// two with/without flags. A null PPosicaoFiscal is matched as 0 against the
        /// POSICAO_FISCAL1 to POSICAO_FISCAL2 range.
        /// </summary>
        public static RetornaCstPisCofinsModel RetornaCstPisCofins(int Empresa, int Revenda, string TipoTransacao, int PCFOP, char PPessoaFisicaJurica, char PComSemValorPisCofins, Nullable<Int64> PPosicaoFiscal, char PComSemBasePisCofins)
        {
            string tipoTransacaoSql = TipoTransacao?.Replace("'", "''");
            string pessoaFisicaJuricaSql = PPessoaFisicaJurica.ToString().Replace("'", "''");
            string comSemValorPisCofinsSql = PComSemValorPisCofins.ToString().Replace("'", "''");
            string comSemBasePisCofinsSql = PComSemBasePisCofins.ToString().Replace("'", "''");

            // Busca CST_PIS_COFINS da tabela FAT_CST_PIS_COFINS   
            string query = $@"select CST_PIS_COFINS as CstPisCofins,
                                          NAT_BC_CRED as NatBcCred
                                     from FAT_CST_PIS_COFINS
                                    where EMPRESA = {Empresa}
                                      and REVENDA = {Revenda}
                                      and TIPO_TRANSACAO = '{tipoTransacaoSql}'
                                      and CODFISCAL_OPERACAO = {PCFOP}
                                      and PESSOA_FISICA_JURIDICA  = '{pessoaFisicaJuricaSql}'
                                      and COM_SEM_VALOR_PIS_COFINS = '{comSemValorPisCofinsSql}'
                                      and COM_SEM_BASE_PIS_COFINS = '{comSemBasePisCofinsSql}'
                                      and {PPosicaoFiscal.GetValueOrDefault(0)} between POSICAO_FISCAL1 AND POSICAO_FISCAL2";

            RetornaCstPisCofinsModel cstPisCofinsModel = Conexao.GetInstance().Obter<RetornaCstPisCofinsModel>(query, false);

            // The lookup is repeated with person type "F" when no row matched, or when the row has
            // an empty CST and the requested type was "O".
            if (cstPisCofinsModel == null || (string.IsNullOrEmpty(cstPisCofinsModel.CstPisCofins) && PPessoaFisicaJurica == 'O'))
            {

                query = $@"select CST_PIS_COFINS as CstPisCofins,
                                        NAT_BC_CRED as NatBcCred
                                   from FAT_CST_PIS_COFINS
                                  where EMPRESA = {Empresa}
                                    and REVENDA = {Revenda}
                                    and TIPO_TRANSACAO = '{tipoTransacaoSql}'
                                    and CODFISCAL_OPERACAO = {PCFOP}
                                    and PESSOA_FISICA_JURIDICA = 'F'
                                    and COM_SEM_VALOR_PIS_COFINS = '{comSemValorPisCofinsSql}'
                                    and COM_SEM_BASE_PIS_COFINS = '{comSemBasePisCofinsSql}'
                                    and {PPosicaoFiscal.GetValueOrDefault(0)} between POSICAO_FISCAL1 AND POSICAO_FISCAL2";

                cstPisCofinsModel = Conexao.GetInstance().Obter<RetornaCstPisCofinsModel>(query, false);
            }

            // Verifica se a CST_PIS_COFINS veio com dois caracteres
            if (cstPisCofinsModel != null && !string.IsNullOrEmpty(cstPisCofinsModel.CstPisCofins) && cstPisCofinsModel.CstPisCofins.Length<2)
            { cstPisCofinsModel.CstPisCofins = "0"+cstPisCofinsModel.CstPisCofins; }

            return cstPisCofinsModel;
        }
    }
}
