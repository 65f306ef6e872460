/*
 * Looks up client, dealer and tax data and works out retained ICMS (tax substitution) for parts
 * sold at the counter or in the workshop. Small helpers do five jobs: update the extra charges on
 * a counter part row, choose the client's state, check for a presence indicator, check the image
 * directory settings and test DIFAL eligibility. Two thin wrappers pass their inputs to CNPUtils
 * and write the inputs and result to SisLog. Two CalculaIcmsRetido overloads collect the tax code,
 * CFOP parameters, margin and client flags from other modules before calling CNPUtils. The FCP-ST
 * lookups read FAT_CFOP_UF by the client's delivery state, falling back to the dealer's state.
 * Static methods go through the Conexao singleton with values written into the SQL; instance
 * methods use DbContext with bound parameters.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.SisLog;
using MelveLin.DTO.Requests.Financeiro.Alcadas;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.SisLog.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using MelveLin.Utils.Model;
using Newtonsoft.Json;
using MelveLin.DTO.Models.Oficina;
using System.Linq;

namespace MelveLin.Geral
{
    public partial class FuncoesGerais : BaseModulo
    {
        /// <summary>
        /// SAC-21012 Atualiza os dados adicionais de uma peça de venda balcão ou oficina;
        /// </summary>
        /// <param name="model">Peca de balcão</param>
        /// <param name="contato">Numero do atendimento</param>
        public static void AtualizaDadosAdicionaisPecPecaBalcao(PecPecaBalcaoModel model, long contato)
        {
            // Builds the ORDEM predicate as "= n" when Ordem has a value and "IS NULL" otherwise,
            // because "= NULL" matches no row in SQL; Ordem 3 gives "ORDEM  = 3".
            var ordem = model.Ordem.HasValue ? $" = {model.Ordem}" : $"IS NULL";

            // The four charge values are bound by name from the model's properties (ValorFrete,
            // ValorSeguro, ValEncargosFinanceiros, ValEmbalagem). The key columns and the contact
            // are written straight into the text. If no row matches the full key, including
            // contact and order, nothing is changed and this code raises no error.
            var query = $@"update PEC_PECA_BALCAO set VAL_FRETE = :ValorFrete, 
                        VAL_SEGURO = :ValorSeguro, 
                        VAL_ENCARGOS_FINANCEIROS = :ValEncargosFinanceiros, 
                        VAL_EMBALAGEM = :ValEmbalagem where  EMPRESA = {model.Empresa} 
                        and REVENDA = {model.Revenda} and ITEM_ESTOQUE = {model.ItemEstoque} and 
                        ATENDE_BALCAO = {contato} and ORDEM {ordem}";

            // The model itself is the parameter object, so its property names must match the
            // :placeholders.
            Conexao.GetInstance().Execute(query, model);

        }

        /// <summary>
        ///  SAC-21367 Retorna a UF da revenda ou do cliente conforme o indicador EnderecoMala do cliente
        /// </summary>
        /// <param name="empresa"> Empresa que será consultada o indicador EnderecoMala</param>
        /// <param name="revenda"> Revenda que será consultada o indicador EnderecoMala</param>
        /// <param name="cliente"> Cliente pesquisado para obtenção do indicador EnderecoMala</param>
        /// <returns>UF da revenda ou do cliente conforme o indicador EnderecoMala do cliente</returns>
        public static string RetornaUFCLiente(int empresa, int revenda, int cliente)
        {
            // When the query returns null, the fallback below sets uf to null, so callers can
            // receive null as well as a state code.
            string uf = "";
            // No join condition links the two tables, so the row pairs the client's delivery and
            // billing states with the dealer's state for the given company and dealer.
            string query = $@"Select FC.UF_ENTREGA as UfEntrega,
                                   FC.UF_COBRANCA as UfCobranca,
                                   FC.ENDERECO_MALA as EnderecoMala,
                                   GR.UF
                              from FAT_CLIENTE FC, GER_REVENDA GR
                             where FC.CLIENTE = {cliente}
                               and GR.EMPRESA = {empresa}
                               and GR.REVENDA = {revenda} ";
            var retorno = Conexao.GetInstance().Obter<UfCategoriaModel>(query);
            if (retorno != null)
            {
                // A null EnderecoMala is read as 0. Any value other than Entrega or Cobranca
                // selects the dealer's state.
                switch (retorno.EnderecoMala.GetValueOrDefault(0))
                {
                    case (int)EnumListaUfEnderecoMala.Entrega:
                        uf = retorno.UfEntrega;
                        break;
                    case (int)EnumListaUfEnderecoMala.Cobranca:
                        uf = retorno.UfCobranca;
                        break;
                    default:
                        uf = retorno.Uf;
                        break;
                }
            }
            // A chosen client state that is empty or null falls back to the dealer's state. For
            // example, EnderecoMala = Entrega with an empty UF_ENTREGA returns GR.UF.
            if (string.IsNullOrEmpty(uf))
            {
                uf = retorno?.Uf;
            }

            return uf;
        }

        /// <summary>
        /// SAC-24974-Alterar Conjuge - Inclusão de verificação se o código do indicador existe
        /// </summary>
        public static bool ExisteIndicadorPresenca(int empresa, int revenda, long contato)
        {
            string query = $@"select INDICADOR_PRESENCA
                              from FAT_DADO_ADICIONAL
                             where CONTATO = {contato}
                               and EMPRESA = {empresa}
                               and REVENDA = {revenda} ";

            // Reading into int? lets a null column come back as null rather than 0.
            var indicadorPresenca = Conexao.GetInstance().GetScalar<int?>(query);

            // True only when the scalar read is not null, so a row whose INDICADOR_PRESENCA is
            // null counts as absent.
            return indicadorPresenca != null;
        }

        /// <summary>
        /// True only when the dealer row exists and all four image settings (client directory,
        /// invoice directory, separator and termination) are non-empty. The anonymous object's
        /// Empresa and Revenda fill :Empresa and :Revenda.
        /// </summary>
        public bool ValidaDocumento(int Empresa, int Revenda)
        {
            string query = @"SELECT DIR_IMAGEM_CLIENTE AS DirImagemCliente, DIR_IMAGEM_NOTA_FISCAL AS DirImagemNotaFiscal, SEPARADOR_IMAGEM AS Separador, TERMINACAO_IMAGEM AS Terminacao FROM GER_REVENDA
                    WHERE EMPRESA = :Empresa AND REVENDA = :Revenda";


            DiretorioParametrosModel result = new DiretorioParametrosModel();
            // The object created above is replaced by the Obter result, and the check below
            // handles a null result.
            result = DbContext.Obter<DiretorioParametrosModel>(query, new { Empresa, Revenda });

            if (result == null
                || String.IsNullOrEmpty(result.Terminacao)
                || String.IsNullOrEmpty(result.Separador)
                || String.IsNullOrEmpty(result.DirImagemNotaFiscal)
                || String.IsNullOrEmpty(result.DirImagemCliente)
                )
            {
                return false;
            }

            return true;
        }

        public bool ClienteAptoParaDifal(int cliente)
        {
            // Counts the client when either rule holds. The first is an individual ('F') rural
            // producer with a non-empty registration in FAT_PESSOA_FISICA and INDICADOR_IE = 1.
            // The second is a company ('J') whose FAT_PESSOA_JURIDICA row has a non-empty
            // registration or INDICADOR_INSCRICAO_ESTADUAL = 1, since AND binds tighter than OR
            // there. The left joins keep the client row when no person row exists.
            string sql = @"
                     SELECT COUNT(*)
                     FROM FAT_CLIENTE CL
                     LEFT OUTER JOIN FAT_PESSOA_FISICA PF ON CL.CLIENTE = PF.CLIENTE
                     LEFT OUTER JOIN FAT_PESSOA_JURIDICA PJ ON CL.CLIENTE = PJ.CLIENTE
                     WHERE CL.CLIENTE = :Cliente
                       AND (
                           (CL.FISJUR = 'F' AND CL.PRODUTOR_RURAL = 'S' AND 
                            PF.INSCRICAO_ESTADUAL IS NOT NULL AND PF.INSCRICAO_ESTADUAL <> '' AND 
                            CL.INDICADOR_IE = 1)
                            OR
                           (CL.FISJUR = 'J' AND (PJ.INSCRICAO_ESTADUAL IS NOT NULL AND 
                            PJ.INSCRICAO_ESTADUAL <> '' OR PJ.INDICADOR_INSCRICAO_ESTADUAL = 1))
                           )";
            // The property name Cliente must match the :Cliente placeholder.
            var parametros = new { Cliente = cliente };

            // Any database error is wrapped in BeltaroException with the generic error code, so
            // callers never get a raw provider exception.
            try
            {
                int result = DbContext.ObterScalar<int>(sql, parametros);
                // Any count above zero means at least one of the two rules matched.
                return result > 0;
            }
            catch (Exception e)
            {
                throw new BeltaroException(e, "Erro ao obter as dados Difal.", e.ToString(),
                    new StackTrace(true), (int)Enumerados.CodigoRetornoScript.Erro_Generico, "",
                    null);
            }
        }
        #region Icms Retido

        /// <summary>
        /// Delegates the calculation to CNPUtils and then logs it. The value returned by
        /// GravarLogAsync is not used, so the result handed back does not depend on the logging
        /// step.
        /// </summary>
        public static DadosIcmsRetidoOP CalculaValorICMSRetidoOP(double quantidade, double baseIcmsOperacaoPropria, double valorTotalItem, double pctMargemLucro, double aliquotaIcmsRetido)
        {
            DadosIcmsRetidoOP retorno;

            retorno = CNPUtils.CalculaValorICMSRetidoOP(quantidade, baseIcmsOperacaoPropria, valorTotalItem, pctMargemLucro, aliquotaIcmsRetido);
            SisLogBaseModel sisLog = new SisLogBaseModel();
            // Nests the five inputs under "parametros" and the computed result under "retorno" in
            // one JSON string.
            sisLog.Descricao = "FuncoesGerais.CalculaValorICMSRetidoOP: " + JsonConvert.SerializeObject(new
            {
                parametros = new
                {
                    quantidade,
                    baseIcmsOperacaoPropria,
                    valorTotalItem,
                    pctMargemLucro,
                    aliquotaIcmsRetido
                },
                retorno
            });
            sisLog.Operacao = (int)Enumerados.Operacoes.Consultar;
            sisLog.Processo = EnumListaProcessos.IcmsSt;
            // Every call is logged under the ICMS-ST process with operation Consultar and severity
            // Emergencia.
            SisLogSingleton.GravarLogAsync(sisLog, EnumListaSeveridades.Emergencia);

            return retorno;
        }

        /// <summary>
        /// RETORNA VALOR DE ICMS RETIDO, BASE E ALIQUOTA RETIDO
        /// BASE => USO NOS CÁLCULOS INTERNOS
        /// VALOR ICMS RETIDO => VALOR A APARECER NOS CAMPOS
        /// ALIQUOTA RETIDO => USO TAMBÉM NOS CALCULOS INTERNOS
        /// </summary>
        public static ValoresIcmsRetidoModel CalculaValorICMSRetido(char? paraIcmsRetido, double quantidade, double valorUnitarioItem, double valorIpi, double percentualMargemLucro, double baseIcmsRetido, double valorTotalItem, double aliquotaIcms, double aliquotaIcmsRetido, double icmsInterestadual, string ufRevenda, string suframa = "", double valorTotalItemIcmsNormal = 0, double PctCargaTribMedia = 0, bool utilizaSuframaNordeste = false, string somaIpiIcmsCalcST = "", double pctBaseIcmsRetido = 0, string ufCliente = "", double pctFECP = 0, char ehOrgaoPublico = 'N', bool somaICMSSTBasePCC = false, char fcpCompoeDifal = 'N', double aliqFCPST = 0)
        {
            ValoresIcmsRetidoModel retorno;
            // When the total equals the unit price within IsEqual, the amounts are treated as
            // per-unit and scaled by quantity. With quantity 3, unit 10, total 10, IPI 2 and
            // retained base 15, the values become total 30, IPI 6 and base 45. Quantity and unit
            // price are not passed on, so this scaling is their only use.
            if (valorTotalItem.IsEqual(valorUnitarioItem))
            {
                valorIpi *= quantidade;
                baseIcmsRetido *= quantidade;
                valorTotalItem *= quantidade;
                icmsInterestadual *= quantidade;
                valorTotalItemIcmsNormal *= quantidade;
            }
            // Apart from the scaled amounts, every argument is forwarded unchanged in CNPUtils'
            // order.
            retorno = CNPUtils.CalculaValorICMSRetido(paraIcmsRetido, valorIpi, percentualMargemLucro, baseIcmsRetido, valorTotalItem, aliquotaIcms, aliquotaIcmsRetido, icmsInterestadual, ufRevenda, suframa, valorTotalItemIcmsNormal, PctCargaTribMedia, utilizaSuframaNordeste, somaIpiIcmsCalcST, pctBaseIcmsRetido, ufCliente, pctFECP, ehOrgaoPublico, somaICMSSTBasePCC, fcpCompoeDifal, aliqFCPST);
            SisLogBaseModel sisLog = new SisLogBaseModel();
            // The logged amounts are the values after the scaling above, so they show totals
            // rather than per-unit figures.
            sisLog.Descricao = "FuncoesGerais.CalculaValorICMSRetido: " + JsonConvert.SerializeObject(new { parametros = new { paraIcmsRetido, quantidade, valorIpi, percentualMargemLucro, baseIcmsRetido, valorTotalItem, aliquotaIcms, aliquotaIcmsRetido, icmsInterestadual, ufRevenda, suframa, valorTotalItemIcmsNormal, PctCargaTribMedia, utilizaSuframaNordeste, somaIpiIcmsCalcST, pctBaseIcmsRetido, ufCliente, pctFECP, ehOrgaoPublico, somaICMSSTBasePCC }, retorno });
            sisLog.Operacao = (int)Enumerados.Operacoes.Consultar;
            sisLog.Processo = EnumListaProcessos.IcmsSt;
            SisLogSingleton.GravarLogAsync(sisLog, EnumListaSeveridades.Emergencia);
            return retorno;
        }

        /// <summary>
        /// Counter-sale overload that returns only the retained ICMS value. Missing states and the
        /// interstate rate are looked up first. The CFOP is then resolved and its parameters read.
        /// The calculation runs only when the tax code has Substituicao "S" and CFOP parameters
        /// were found; otherwise the ValorIcmsRetido of a freshly built model is returned.
        /// </summary>
        public static double CalculaIcmsRetido(int empresa, int revenda, int codigoCliente,
                                                      string tipoTransacao, int itemEstoque, double quantidade, double valorIpi, double baseIcmsRetido,
                                                      TributacaoPecaModel tributacaoPeca, char? paraIcmsRetido = null, string ufCliente = null, string ufRevenda = null, double? icmsInterestadual = null)
        {
            // Only null triggers a lookup; an empty string passed by the caller is kept as given.
            if (ufCliente == null)
            {
                ufCliente = GerRetornaCodigoFiscalDeOperacao.AchaUFCliente(codigoCliente);
            }

            if (ufRevenda == null)
            {
                ufRevenda = GerRevendaModulo.GetUF(empresa, revenda);
            }

            if (icmsInterestadual == null)
            {
                icmsInterestadual = GerRevendaModulo.RetornaIcmsIterEstadual(empresa, revenda);
            }

            ValoresIcmsRetidoModel valoresIcmsRetidoModel = new ValoresIcmsRetidoModel();

            // The CFOP is resolved from the client's state, the transaction, the part's tax code
            // and fiscal position. A result of -1 means no CFOP was found.
            var codigoFiscalOperacao = GerRetornaCodigoFiscalDeOperacao.RetornaCFO(empresa, revenda, ufCliente, tipoTransacao,
                codigoCliente, tributacaoPeca.CodigoTributacaoS, Constantes.Peca, "", tributacaoPeca.PosicaoFiscal);
            var parametrosCFO = BuscaValoresCodFiscalOperacao(empresa, revenda, codigoFiscalOperacao);
            // With no CFOP (-1) the FCP percentage is 0; otherwise it is the PctFecop of that
            // CFOP's parameters.
            var pctFecop = codigoFiscalOperacao != -1 ? Convert.ToDouble(BuscaValoresCodFiscalOperacao(empresa, revenda, codigoFiscalOperacao).PctFecop) : 0.0;

            var itemCodTributacao = GerCodigoTributacaoModulo.GetGerCodigoTributacao(empresa, tributacaoPeca.CodigoTributacaoS);

            if (itemCodTributacao.Substituicao == "S" && parametrosCFO != null)
            {

                // The margin is looked up for this client, tax code, transaction, dealer state and
                // fiscal position, with a final flag of 'S'.
                var pctMargemLucro = BuscaPercentualMargemLucro(empresa, revenda, codigoCliente, tributacaoPeca.CodigoTributacaoS, tipoTransacao, ufRevenda, tributacaoPeca.PosicaoFiscal.ToString(), 'S');

                string ufDestino = ufCliente;

                // The client's state is sent as the destination only when the margin equals zero
                // within 0.001 and that state computes substitution through the rate difference.
                // Otherwise the destination is empty.
                if (CNPUtils.CompareValue((decimal)pctMargemLucro, 0, 0.001) != 0 || !CNPUtils.RetornaICMSSTPelaDIFAL(ufCliente))
                {
                    // For example, a margin of 40, or a client state for which
                    // RetornaICMSSTPelaDIFAL is false, blanks the destination even when ufCliente
                    // is known.
                    ufDestino = "";
                }

                // The retained-base position receives 0 and this method's baseIcmsRetido fills the
                // item-total position. Suframa, normal-ICMS total, average load, Suframa Nordeste,
                // IPI flag and base percentage are passed as empty or zero. The public-body and
                // PCC flags are looked up per call.
                valoresIcmsRetidoModel = CNPUtils.CalculaValorICMSRetido(paraIcmsRetido, valorIpi, pctMargemLucro, 0,
                    baseIcmsRetido, parametrosCFO.AliquotaIcms,
                    Convert.ToDouble(parametrosCFO.IcmsRetido),
                    icmsInterestadual.Value, ufRevenda,
                    "", 0, 0, false, "", 0, ufDestino, pctFecop, ClienteOrgaoPublico(codigoCliente), SomaICMSSTBasePCC(empresa, revenda));
            }

            // Only the retained value leaves the method; the base and FCP fields computed by
            // CNPUtils are discarded.
            return valoresIcmsRetidoModel.ValorIcmsRetido;

        }

        /// <summary>
        /// Workshop overload returning base, value, FCP data and flags. The result is zeroed first.
        /// Dealer settings, ICMS-ST parameters and client data are then read. Calculation runs only
        /// when the mode is not 'N' and the client has a registration other than ISENTO or is a
        /// rural producer. It loads the item, tax code and CFOP parameters, builds the gross and
        /// normal bases and calls CNPUtils. The value is kept only when a sum-into-invoice or
        /// calculate-without-summing flag allows it.
        /// </summary>
        public static ValoresIcmsRetidoOficinaModel CalculaIcmsRetido(int empresa, int revenda,
                                                      string ufRevenda, int itemEstoque, long contato, double pQtde, double vlrDesconto, double vlrUnitario,
                                                      double vlrFrete, double vlrSeguro, double vlrEmbalagem, double vlrEncargos, double vlrIpi, string transacao,
                                                      int clienteEmissaoNf = 0, string somaIpiIcmsCalcSt = "", int indicadorPresenca = 0, int codigoTributacao = 0, int indTot = 1)
        {
            // These defaults are what the caller receives when the calculation block is skipped:
            // zero amounts and 'N' flags.
            ValoresIcmsRetidoOficinaModel retornoIcmsRetido = new ValoresIcmsRetidoOficinaModel();
            retornoIcmsRetido.BaseIcmsRetido = 0;
            retornoIcmsRetido.SomaIcmsRetido = 'N';
            retornoIcmsRetido.CalcIcmsRetidoSemSomarNf = 'N';
            retornoIcmsRetido.ValorIcmsRetido = 0;
            //SAC-15376
            retornoIcmsRetido.AliqFcpSt = 0;
            retornoIcmsRetido.BaseFcpSt = 0;
            retornoIcmsRetido.VlrFcpSt = 0;

            // A negative quantity is turned positive, so -2 becomes 2, and the multiplications and
            // divisions below use the magnitude.
            double _pQtde = pQtde < 0 ? pQtde * -1 : pQtde;
            double vlrBruto = 0;
            int codigoTributacaoOficina = 0;
            double valorTotalItemIcmsNormal = 0;
            double pctCargaTribMedia = 0;
            double baseIcmsRetidoOP = 0;

            //SAC-6513
            double icmsInterestadual = GerRevendaModulo.RetornaIcmsIterEstadual(empresa, revenda);
            bool utilizaSuframaNordeste = GerRevendaModulo.UtilizaSuframaNordeste(empresa, revenda);
            // Falling back to a new model keeps the reads of parametros below from failing when no
            // ICMS-ST parameter row is returned.
            var parametros = ParametroPecasIcmsSt(empresa, revenda) ?? new PecParametroAuxiliarModel();
            // The mode decides the base source below: 'B' uses the stock retained base, 'P' the
            // public price, 'V' a margin lookup, and 'N' skips the calculation.
            char? paraIcmsRetido = parametros.ParaBaseIcmsRetido;


            //Colocar a busca de cliente no início do método.SAC-4685 
            var cliente = BuscaDadosClienteOficina(empresa, revenda, contato, clienteEmissaoNf);

            // The client's IcmsStPelaDifal flag feeds the destination-state test further down.
            bool consumidorFinal = cliente.IcmsStPelaDifal == 'S';
            var calculaIcmsRetidoVendaDe = cliente.CalculaIcmRetidoVendaDe;

            string _tributConsFinal = "0";

            // The own-operation calculation is kept only when the client's delivery state equals
            // the dealer's state; delivery 'SP' against dealer 'RJ' turns it off.
            if(calculaIcmsRetidoVendaDe == 'S' && cliente.UfEntrega != ufRevenda)
            {
                calculaIcmsRetidoVendaDe = 'N';
            }

            if(calculaIcmsRetidoVendaDe == 'S')
            {
                // When the own-operation calculation applies, the mode is forced to 'N'.
                paraIcmsRetido = 'N';
            }

            //SAC-8486 Se o cliente nao for isento ou for produtor rural
            if (paraIcmsRetido != 'N' && ((cliente.InscricaoEstadual != "ISENTO" && !String.IsNullOrEmpty(cliente.InscricaoEstadual)) || cliente.ProdutorRural == 'S'))
            {
                // These start at neutral values, so the steps after the item lookup still run when
                // the item is not found: category -1, CFOP 0, flags 'N' and amounts 0.
                double pctMargemLucro = 0;
                double baseIcmsRetido = 0;
                double valorIcmsRetidoOp = 0;
                char RetimentoTributos = 'N';
                double aliquotaIcms = 0;
                double aliquotaIcmsRetido = 0;
                int tributCodFiscal = -1;
                char somaIcmsRetidoNota = 'N';
                char somaIcmsSTDE = 'N';
                char somaIcmsRetidoNotaPF = 'N';
                double baseIcmsOperacaoPropria = 0;
                double vlBaseIcmsRetido = 0;
                double baseIcmsRetidoUnitario = 0;
                int codFiscal = 0;
                char calcularIcmsStBruto = 'N';
                string substituicao = "";

                DadosItemEstoqueModel itemEstoqueModel = ObterDadosItem(empresa, revenda, itemEstoque, parametros.ParaBaseIcmsRetido);
                if (itemEstoqueModel != null)
                {

                    tributCodFiscal = itemEstoqueModel.Categoria;

                    if (itemEstoqueModel.BaseIcmsRetido > 0 && itemEstoqueModel.QuantidadeContabil > 0)
                    {
                        // The unit retained base is the stock retained base divided by the
                        // accounting quantity, rounded to 2 places; 100 over 3 gives 33.33. Both
                        // values must be positive, which avoids dividing by zero.
                        vlBaseIcmsRetido = (double)((decimal)itemEstoqueModel.BaseIcmsRetido / itemEstoqueModel.QuantidadeContabil).Arredonda(2);
                    }

                    if (itemEstoqueModel.ValorEstoqueSemIcmsRet > 0 && itemEstoqueModel.QuantidadeContabil > 0)
                    {
                        // The own-operation unit base is derived the same way from the stock value
                        // without retained ICMS.
                        baseIcmsOperacaoPropria = (double)((decimal)itemEstoqueModel.ValorEstoqueSemIcmsRet / itemEstoqueModel.QuantidadeContabil).Arredonda(2);
                    }

                    if (itemEstoqueModel.PctMargemLucroItem != null)
                    {
                        pctMargemLucro = (double)itemEstoqueModel.PctMargemLucroItem;
                    }

                    if (paraIcmsRetido == 'B')
                    {
                        baseIcmsRetidoUnitario = vlBaseIcmsRetido;
                    }

                    else if (paraIcmsRetido == 'P')
                    {
                        // The public-price base is the current price less the per-unit discount;
                        // price 50, discount 10 and quantity 2 give 45.
                        baseIcmsRetidoUnitario = (double)itemEstoqueModel.PrecoPublicoAtual - (vlrDesconto / _pQtde);
                    }

                    codigoTributacaoOficina = itemEstoqueModel.CodigoTributacaoS;
                    // With indTot 1 the tax code is recomputed for this transaction and client.
                    // Otherwise the codigoTributacao argument is used as passed, with a default of
                    // 0.
                    if (indTot == 1)
                    {
                        codigoTributacao = new FuncoesGerais().RetornaCodTributacao(empresa, revenda, transacao, itemEstoqueModel.CodigoTributacaoS, cliente.Cliente, itemEstoqueModel.PosicaoFiscal, indicadorPresenca);
                    }

                    GerCodigoTributacaoModel itemCodTributacao = GerCodigoTributacaoModulo.GetGerCodigoTributacao(empresa, codigoTributacao);

                    substituicao = itemCodTributacao.Substituicao;
                    double baseIcm = (double)itemCodTributacao.BaseICM;
                    baseIcmsRetidoOP = (double)itemCodTributacao.PctBaseICMSRetido;
                    double baseIcmsNormalParaBruto = (double)itemCodTributacao.BaseICMSNormal;

                    // The CST code is kept for the final-consumer test, which accepts only "10" or
                    // "60".
                    _tributConsFinal = itemCodTributacao.CodigoCST;

                    // This CFO lookup passes the dealer's state and the item's own tax code, not
                    // the recomputed codigoTributacao.
                    codFiscal = GerRetornaCodigoFiscalDeOperacao.RetornaCFO(empresa, revenda, ufRevenda, transacao, cliente.Cliente, codigoTributacaoOficina,
                    Constantes.Peca, "", itemEstoqueModel.PosicaoFiscal, indicadorPresenca);

                    // With no CFO (-1), the rates stay 0 and the sum flags stay 'N', which later
                    // blocks the calculation.
                    if (codFiscal != -1)
                    {
                        var parametrosIcmsParaCodigoTributacaoModel = GerRetornaCodigoFiscalDeOperacao.GetParametrosIcms(empresa, revenda, codFiscal);
                        aliquotaIcms = parametrosIcmsParaCodigoTributacaoModel.AliquotaIcms;
                        aliquotaIcmsRetido = parametrosIcmsParaCodigoTributacaoModel.IcmsRetido;
                        // Flags missing from the CFOP parameters default to Constantes.Nao.
                        somaIcmsRetidoNota = parametrosIcmsParaCodigoTributacaoModel.SomaIcmsRetidoNota.GetValueOrDefault(Constantes.Nao);
                        somaIcmsSTDE = parametrosIcmsParaCodigoTributacaoModel.SomaIcmsRetidoNotaDe.GetValueOrDefault(Constantes.Nao);
                        somaIcmsRetidoNotaPF = parametrosIcmsParaCodigoTributacaoModel.SomaIcmsRetidoNotaPf.GetValueOrDefault(Constantes.Nao);
                        retornoIcmsRetido.CalcIcmsRetidoSemSomarNf = parametrosIcmsParaCodigoTributacaoModel.CalcIcmsRetidoSemSomarNf.GetValueOrDefault(Constantes.Nao);
                        calcularIcmsStBruto = parametrosIcmsParaCodigoTributacaoModel.CalcularIcmsStBruto.GetValueOrDefault(Constantes.Nao);
                        retornoIcmsRetido.PctFcp = parametrosIcmsParaCodigoTributacaoModel.PctFecop.GetValueOrDefault(0);
                    }

                    // The normal base for gross is used only when it is non-zero and the client is
                    // in Simples; otherwise the tax code's base applies. BaseICMSNormal 60 with
                    // BaseICM 100 gives 60 for a Simples client and 100 for any other client.
                    if (baseIcmsNormalParaBruto.IsEqual(0) || cliente.EnquadradoNoSimples != 'S')
                    {
                        baseIcmsNormalParaBruto = baseIcm;
                    }

                    if (substituicao != "S")
                    {
                        // Without substitution the margin is cleared, so a margin read from the
                        // item does not reach the calculation.
                        pctMargemLucro = 0;
                    }

                    if (calcularIcmsStBruto == 'S')
                    {
                        // With CalcularIcmsStBruto 'S' the discount is ignored; unit 10, quantity
                        // 3 and discount 5 give 30 here instead of the 25 on the other branch.
                        vlrBruto = vlrUnitario * _pQtde;
                    }
                    else
                    {
                        vlrBruto = vlrUnitario * _pQtde - vlrDesconto;
                    }

                    // The normal-ICMS total is the discounted amount reduced by the base
                    // percentage plus the extra charges; 25 at 60% is 15, and with freight 5 the
                    // total is 20.
                    valorTotalItemIcmsNormal = (vlrUnitario * _pQtde - vlrDesconto);

                    if (baseIcmsNormalParaBruto > 0)
                    {
                        valorTotalItemIcmsNormal *= (baseIcmsNormalParaBruto / 100);
                    }
                    else
                    {
                        valorTotalItemIcmsNormal *= (baseIcm / 100);
                    }

                    valorTotalItemIcmsNormal = valorTotalItemIcmsNormal + vlrFrete + vlrSeguro + vlrEmbalagem + vlrEncargos;

                    // The order depends on the retained-base percentage. When it is set, the
                    // extras are added before the reduction; otherwise the base ICM reduction
                    // comes first and the extras are added after. Gross 25 with extras 5 at 50%
                    // gives 15, while at 60% base ICM it gives 20.
                    if (baseIcmsRetidoOP > 0)
                    {
                        vlrBruto += vlrFrete + vlrSeguro + vlrEmbalagem + vlrEncargos;
                        vlrBruto *= baseIcmsRetidoOP / 100;
                    }
                    else
                    {
                        vlrBruto *= baseIcm / 100;
                        vlrBruto += vlrFrete + vlrSeguro + vlrEmbalagem + vlrEncargos;
                    }
                }

                //SAC-6212 - Caso paraIcmsRetido seja 'V', buscar os valores de Margem de lucro e CST para trazer o valor corretor de cálculo.
                if (paraIcmsRetido == 'V')
                {
                    // In mode 'V' the margin comes from this lookup using the item's tax code, and
                    // only a positive value replaces the item's own margin.
                    var margemLucro = BuscaPercMargemLucro(empresa, revenda, cliente.Cliente, codigoTributacaoOficina,
                                                                  transacao, ufRevenda, null, "S");

                    if (margemLucro > 0)
                    {
                        pctMargemLucro = (double)margemLucro;
                    }
                }

                bool parametrizouICMSST = false;
                // ICMS-ST applies when no part category is configured or the item's category
                // matches it. A missing item keeps category -1.
                if (parametros.CategoriaPecasST == null || tributCodFiscal == parametros.CategoriaPecasST)
                {
                    parametrizouICMSST = true;
                }

                if (calculaIcmsRetidoVendaDe == 'S' && aliquotaIcmsRetido > 0)
                {
                    // The own-operation path requires a positive margin, a positive retained rate,
                    // a positive own-operation base and an applicable category.
                    if (pctMargemLucro > 0 && aliquotaIcmsRetido > 0 && parametrizouICMSST && baseIcmsOperacaoPropria > 0)
                    {
                        //SAC-6513
                        DadosIcmsRetidoOP dados = CalculaValorICMSRetidoOP(_pQtde, baseIcmsOperacaoPropria, vlrBruto, pctMargemLucro, aliquotaIcmsRetido);
                        baseIcmsRetido = dados.BaseIcmsRetido;
                        valorIcmsRetidoOp = dados.ValorIcmsRetido;
                    }
                }

                // The main calculation needs a V, B or P mode, at least one sum or
                // calculate-without-summing flag, and an applicable category.
                if ((paraIcmsRetido == 'V' || paraIcmsRetido == 'B' || paraIcmsRetido == 'P') &&
                    (somaIcmsRetidoNota == 'S' ||
                     retornoIcmsRetido.CalcIcmsRetidoSemSomarNf == 'S' ||
                     somaIcmsSTDE == 'S' ||
                     somaIcmsRetidoNotaPF == 'S') &&
                    parametrizouICMSST)
                {
                    bool calculaIcmsRetido = false;

                    if (paraIcmsRetido == 'V' && aliquotaIcmsRetido > 0 && substituicao == "S")
                    {
                        calculaIcmsRetido = true;
                    }

                    // Mode 'P' needs both rates positive and the interstate rate below the
                    // internal rate, for example 12 against 18.
                    if (paraIcmsRetido == 'P' && icmsInterestadual < aliquotaIcms && aliquotaIcms > 0 && icmsInterestadual > 0)
                    {
                        calculaIcmsRetido = true;
                    }

                    if (paraIcmsRetido == 'B' && aliquotaIcmsRetido > 0)
                    {
                        calculaIcmsRetido = true;
                    }

                    // The destination state is considered only for a margin of zero within 0.001,
                    // a presence indicator other than 1, a final-consumer answer "S" and
                    // substitution "S".
                    bool calcUfDestino = CNPUtils.CompareValue((decimal)pctMargemLucro, 0, 0.001) == 0 && indicadorPresenca != 1
                        && VerificaConsumidorFinal(empresa, revenda, contato) == "S" && substituicao == "S";
                    string ufDestino = "";
                    // The destination is the client's delivery state only for a company with a
                    // registration other than ISENTO or indicator 1, or for an individual rural
                    // producer with indicator 1 and a producer registration, and only with CST 10
                    // or 60.
                    if (consumidorFinal
                            && calcUfDestino && ((cliente.FisicaJuridica == 'J' && ((cliente.InscricaoEstadual != "ISENTO" && !String.IsNullOrEmpty(cliente.InscricaoEstadual)) || cliente.IndicadorJuridico == 1)) || (cliente.FisicaJuridica == 'F' && cliente.ProdutorRural == 'S' && cliente.IndicadorProdutor == 1 && (!String.IsNullOrEmpty(cliente.IeProdutor)))) && (_tributConsFinal == "10" || _tributConsFinal == "60"))
                    {

                        ufDestino = cliente.UfEntrega;
                    }

                    if (calculaIcmsRetido)
                    {
                        // The retained base passed is the unit base times quantity, so 33.33 times
                        // 3 gives 99.99. The reduced gross and the normal-ICMS total fill the
                        // item-total positions.
                        var dadosIcms = CNPUtils.CalculaValorICMSRetido(paraIcmsRetido, vlrIpi, pctMargemLucro, baseIcmsRetidoUnitario * _pQtde,
                            vlrBruto, aliquotaIcms, aliquotaIcmsRetido, icmsInterestadual, ufRevenda, "",
                            valorTotalItemIcmsNormal, pctCargaTribMedia, utilizaSuframaNordeste, somaIpiIcmsCalcSt, baseIcmsRetidoOP, ufDestino, retornoIcmsRetido.PctFcp, ClienteOrgaoPublico(cliente.Cliente), SomaICMSSTBasePCC(empresa, revenda));
                        baseIcmsRetido = dadosIcms.BaseFIcmsRetido;
                        valorIcmsRetidoOp = dadosIcms.ValorIcmsRetido;
                        retornoIcmsRetido.ValFcp = dadosIcms.ValorFCP;
                    }

                    //#SAC-13890
                    //Se não somar na nota, não precisa ter valor no XML.
                    if (valorIcmsRetidoOp > 0 &&
                        (somaIcmsRetidoNota == 'S' ||
                         somaIcmsSTDE == 'S' ||
                         somaIcmsRetidoNotaPF == 'S'))
                    {
                        // Taxes count as retained only when a positive value meets a
                        // sum-into-invoice flag.
                        RetimentoTributos = 'S';
                    }
                    else if (retornoIcmsRetido.CalcIcmsRetidoSemSomarNf != 'S')
                    {
                        // Otherwise base and value are cleared, unless calculate-without-summing
                        // is set; in that case the amounts are kept while RetimentoTributos stays
                        // 'N'.
                        baseIcmsRetido = 0;
                        valorIcmsRetidoOp = 0;
                    }

                    //SAC-15376
                    if (baseIcmsRetido > 0 && RetimentoTributos == 'S')
                    {
                        // FCP-ST is computed only for a positive base with retained taxes. The
                        // value is the base times the rate, truncated to 2 places: 99.99 at 2%
                        // gives 1.9998, which becomes 1.99. A non-positive rate resets all three
                        // FCP-ST fields to zero.
                        retornoIcmsRetido.AliqFcpSt = RetornaAliqFCPST(empresa, revenda, codFiscal, cliente.Cliente, ufRevenda);
                        if (retornoIcmsRetido.AliqFcpSt > 0)
                        {
                            retornoIcmsRetido.BaseFcpSt = baseIcmsRetido;
                            retornoIcmsRetido.VlrFcpSt = ((baseIcmsRetido * (retornoIcmsRetido.AliqFcpSt / 100)).Trunca(2));
                        }
                        else
                        {
                            retornoIcmsRetido.AliqFcpSt = 0.0;
                            retornoIcmsRetido.BaseFcpSt = 0.0;
                            retornoIcmsRetido.VlrFcpSt = 0.0;
                        }
                    }

                    //SAC-6212
                    retornoIcmsRetido.BaseIcmsRetido = baseIcmsRetido;
                    retornoIcmsRetido.ValorIcmsRetido = valorIcmsRetidoOp;

                    // The DE flag forces SomaIcmsRetido to 'S'; otherwise the flag follows whether
                    // taxes were retained.
                    if (somaIcmsSTDE == 'S')
                    {
                        retornoIcmsRetido.SomaIcmsRetido = somaIcmsSTDE;
                    }
                    else
                    {
                        retornoIcmsRetido.SomaIcmsRetido = RetimentoTributos;
                    }

                }
            }

            return retornoIcmsRetido;
        }

       /// <summary>
       /// Instance variant with bound parameters. A client without a delivery state uses the
       /// dealer's state, and ALIQ_FCP_ST is read for that CFOP and state.
       /// </summary>
       public  double RetornaAliqFCPSTNovo(int empresa, int revenda, int codCfo, int cliente, string ufRevenda)
        {
            string queryUF = @"Select UF_ENTREGA from FAT_CLIENTE where CLIENTE = :cliente ";
            string ufEntrega = DbContext.Obter<string>(queryUF, new { cliente });
            if (string.IsNullOrEmpty(ufEntrega))
            {
                ufEntrega = ufRevenda;
            }
            string query = @"Select ALIQ_FCP_ST
                       from FAT_CFOP_UF
                      where EMPRESA = :empresa
                        and REVENDA = :revenda
                        and CODFISCAL_OPERACAO = :codCfo
                        and UF = :ufEntrega ";

            return DbContext.ObterScalar<double>(query, new
            {
                empresa,
                revenda,
                codCfo,
                ufEntrega
            }); 
        }

        public static double RetornaAliqFCPST(int empresa, int revenda, int codCfo, int cliente, string ufRevenda)
        {
            // Static variant, called by the workshop overload. Values are written into the SQL
            // text, and a missing or empty delivery state falls back to the dealer's state.
            string queryUF = $@"Select UF_ENTREGA from FAT_CLIENTE where CLIENTE = {cliente} ";
            string ufEntrega = Conexao.GetInstance().GetScalar<string>(queryUF);
            if (string.IsNullOrEmpty(ufEntrega))
            {
                ufEntrega = ufRevenda;
            }
            // Apostrophes in the state are doubled, so the value stays inside the quoted literal.
            string query = $@"Select ALIQ_FCP_ST
                       from FAT_CFOP_UF
                      where EMPRESA = {empresa}
                        and REVENDA = {revenda}
                        and CODFISCAL_OPERACAO = {codCfo}
                        and UF = '{ufEntrega?.Replace("'", "''")}' ";

            return Conexao.GetInstance().GetScalar<double>(query);
        }

        #endregion
    }
}
