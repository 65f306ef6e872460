/*
 * Lists direct-sale vehicle proposals for one company and branch within a sale-date range, checks
 * a selection of them and writes one invoice for their commissions. The validation stage checks
 * the parameters and then creates a contact, a service record, two operation numbers and the
 * invoice's additional data. GravarNotaFiscal then writes, inside one transaction, the invoice
 * header, one line per proposal, the vehicle links and a front-of-cash entry. The contact number
 * is also the invoice number under series "DL", and each vehicle's type-1 additional-invoice link
 * points at that contact, so the listing and detail queries can find the invoice again.
 */
using Dapper;
using MelveLin.DTO.Interfaces.CRM;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.DTO.Requests.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.Utils.Enums;
using Microsoft.IdentityModel.Logging;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Globalization;
using BeltaroEnumEnums = MelveLin.DTO.Enums;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// Works through DbContext from BaseModulo and creates the other modules it needs on each call,
    /// passing that same DbContext to those whose constructors take one.
    /// </summary>
    public class VeiPropostaControleFinanceiroVendaDiretaModulo : BaseModulo
    {
        /// <summary>
        /// Set only inside ValidarPropostasGeracaoNotaFiscal, just before InserirFatOperacao and
        /// InserirGerOperacao use it. A call to either of those before that assignment would find
        /// the field unset.
        /// </summary>
        FuncoesGerais funcoesGerais;

        #region Listagem
        /// <summary>
        /// Returns every direct-sale proposal that matches the filter. The date range is required,
        /// and the chassis, credit notification and sale types narrow the result further.
        /// </summary>
        public List<VeiPropostaControleFinanceiroVendaDiretaModel> ObterListaVeiPropostaControleFinananceiroVendaDireta(VeiControleFinanceiroVendaDiretaFiltroModel filtro, IDbTransaction transaction = null)
        {
            // Must run before the query text is built, because the interpolated dates call .Value
            // on both period fields and this check guarantees both are present.
            validarCamposFiltro(filtro);

            // Turns the chassis into a substring pattern for the LIKE clause, so "ABC12" becomes
            // "%ABC12%". The caller's filter object is changed in place.
            if (!string.IsNullOrEmpty(filtro.Chassi))
                filtro.Chassi = "%" + filtro.Chassi + "%";

            // Dapper takes the filter's properties as named parameters. The object has to exist
            // before the query string is built, because MontarFiltroTipoVenda adds the sale-type
            // parameters to it during interpolation.
            var parametros = new DynamicParameters(filtro);

            // Sel starts as 'N' on every row. Situation codes outside the CASE list give a null
            // DesSituacao. Inner joins drop any proposal that lacks a seller, contact, client,
            // negotiation, vehicle or model row. The negotiation used is NEGOCIACAO_FINAL, or 1
            // when that is null. The two left joins keep vehicles that have no type-1
            // additional-invoice link, and those rows get null invoice columns. The period is
            // widened from the first hour of the start day to the last hour of the end day.
            var cSql = $@"select cast('N' as char(1)) Sel, 
                      PP.EMPRESA Empresa, 
                      PP.REVENDA Revenda, 
                      PP.PROPOSTA Proposta,
                      PP.DTA_EMISSAO DtaEmissao,
                      PP.VEICULO Veiculo, 
                      CC.DEPARTAMENTO Departamento,
                      PP.TIPO_VENDA TipoVenda, 
                      PP.SITUACAO Situacao, 
                      case PP.SITUACAO 
                        when '0' then 'Aberta' 
                        when '1' then 'Pendente' 
                        when '2' then 'Aprovada(Ger)' 
                        when '5' then 'Aprovada(Fin) '
                        when '7' then 'Nota Fiscal ' 
                        when '8' then 'Cancelada' 
                        when '9' then 'Encerrada' 
                      end DesSituacao, 
                      VV.CHASSI Chassi, 
                      VV.NUMERO_NOTA_VENDA_DIRETA NumeroNotaVendaDireta, 
                      VV.SERIE_NOTA_FISCAL_VENDA_DIRETA SerieNotaFiscalVendaDireta,
                      VV.DTA_VENDA DtaVenda,
                      VV.NOVO_USADO NovoUsado,
                      VV.NOTIFICACAO_CREDITO NotificacaoCredito,
                      VV.DTA_NOTIFICACAO_CREDITO DtaNotificacaoCredito,
                      VV.VAL_COMISSAO_CONCESSIONARIA ValComissaoConcessionaria,
                      MD.DES_MODELO DesModelo,
                      NE.NEGOCIACAO Negociacao,
                      NE.APR_GERENCIAL AprGerencial,
                      NE.APR_FINANCEIRA AprFinanceira,
                      MC.TIPO_TRANSACAO TipoTransacao,
                      MC.SERIE_NOTA_FISCAL SerieNotaFiscal, 
                      MC.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
                      MC.DTA_ENTRADA_SAIDA DtaEntradaSaida, 
                      MC.STATUS Status, 
                      MC.CONTATO Contato,
                      CL.CLIENTE Cliente,
                      CL.NOME NomeCliente,
                      VD.NOME NomeVendedor,
                      VD.VENDEDOR Vendedor,
                      VD.USUARIO UsuarioVendedor 
                 from VEI_PROPOSTA PP 
                 inner join FAT_VENDEDOR VD 
                  on (VD.EMPRESA = PP.EMPRESA and 
                      VD.REVENDA = PP.REVENDA and 
                      VD.VENDEDOR = PP.VENDEDOR) 
                 inner join CAC_CONTATO CC 
                  on (CC.EMPRESA = PP.EMPRESA and 
                      CC.REVENDA = PP.REVENDA and 
                      CC.CONTATO = PP.CONTATO) 
                 inner join FAT_CLIENTE CL 
                  on (CL.CLIENTE = CC.CLIENTE) 
                 inner join VEI_NEGOCIACAO NE 
                  on (NE.EMPRESA = PP.EMPRESA and 
                      NE.REVENDA = PP.REVENDA and 
                      NE.PROPOSTA = PP.PROPOSTA and 
                      NE.NEGOCIACAO = coalesce(PP.NEGOCIACAO_FINAL,1)) 
                 inner join VEI_VEICULO VV 
                  on (VV.EMPRESA = PP.EMPRESA and 
                      VV.VEICULO = PP.VEICULO) 
                 inner join VEI_MODELO MD 
                  on (MD.EMPRESA = VV.EMPRESA and 
                      MD.MODELO  = VV.MODELO) 
                 left outer join VEI_VEICULO_NF_ADICIONAL AD 
                  on (AD.EMPRESA = VV.EMPRESA and 
                      AD.VEICULO = VV.VEICULO and 
                      AD.TIPO    = 1) 
                 left outer join FAT_MOVIMENTO_CAPA MC 
                  on (MC.EMPRESA = AD.EMPRESA_NF_ADICIONAL and 
                      MC.REVENDA = AD.REVENDA_NF_ADICIONAL and  
                      MC.CONTATO = AD.CONTATO_NF_ADICIONAL) 
                where PP.EMPRESA = :Empresa 
                   and PP.REVENDA = :Revenda 
                   and VV.DTA_VENDA between {FENLEMEXUtils.DataHoraPSql(filtro.PeriodoInicial.Value.Date.PrimeiraHora(), Conexao.BancoDados())} 
                                    and     {FENLEMEXUtils.DataHoraPSql(filtro.PeriodoFinal.Value.Date.UltimaHora(), Conexao.BancoDados())} 
                   and (:Chassi is null or VV.CHASSI like :Chassi) 
                   and (:NotificacaoCredito is null or VV.NOTIFICACAO_CREDITO = :NotificacaoCredito) 
                   and PP.TIPO_VENDA in ({MontarFiltroTipoVenda(Convert.ToString(filtro.FiltroTipoVenda), parametros)})";

            // ObterLista maps each row onto the model through the column aliases, so renaming an
            // alias breaks the mapping of that property.
            return DbContext.ObterLista<VeiPropostaControleFinanceiroVendaDiretaModel>
                              (cSql, parametros, transaction);
        }

        /// <summary>
        /// Uses the same filter preparation and joins as the listing but reads the result through
        /// Obter as a single model. It also changes the caller's chassis value in place.
        /// </summary>
        public VeiPropostaControleFinanceiroVendaDiretaModel ObterRegistroVeiPropostaControleFinanceiroVendaDireta(VeiControleFinanceiroVendaDiretaFiltroModel filtro, IDbTransaction transaction = null)
        {
            // Same precondition as in the listing: both period values must exist before the
            // interpolated dates dereference them.
            validarCamposFiltro(filtro);

            if (!string.IsNullOrEmpty(filtro.Chassi))
                filtro.Chassi = "%" + filtro.Chassi + "%";

            var parametros = new DynamicParameters(filtro);

            // Differs from the listing query only in that the situation codes in the CASE are
            // written as numbers instead of quoted characters.
            var cSql = $@"select cast('N' as char(1)) Sel, 
                      PP.EMPRESA Empresa, 
                      PP.REVENDA Revenda, 
                      PP.PROPOSTA Proposta,
                      PP.DTA_EMISSAO DtaEmissao,
                      PP.VEICULO Veiculo, 
                      CC.DEPARTAMENTO Departamento,
                      PP.TIPO_VENDA TipoVenda, 
                      PP.SITUACAO Situacao, 
                      case PP.SITUACAO 
                        when 0 then 'Aberta' 
                        when 1 then 'Pendente' 
                        when 2 then 'Aprovada(Ger)' 
                        when 5 then 'Aprovada(Fin) '
                        when 7 then 'Nota Fiscal ' 
                        when 8 then 'Cancelada' 
                        when 9 then 'Encerrada' 
                      end DesSituacao, 
                      VV.CHASSI Chassi, 
                      VV.NUMERO_NOTA_VENDA_DIRETA NumeroNotaVendaDireta, 
                      VV.SERIE_NOTA_FISCAL_VENDA_DIRETA SerieNotaFiscalVendaDireta,
                      VV.DTA_VENDA DtaVenda,
                      VV.NOVO_USADO NovoUsado,
                      VV.NOTIFICACAO_CREDITO NotificacaoCredito,
                      VV.DTA_NOTIFICACAO_CREDITO DtaNotificacaoCredito,
                      VV.VAL_COMISSAO_CONCESSIONARIA ValComissaoConcessionaria,
                      MD.DES_MODELO DesModelo,
                      NE.NEGOCIACAO Negociacao,
                      NE.APR_GERENCIAL AprGerencial,
                      NE.APR_FINANCEIRA AprFinanceira,
                      MC.TIPO_TRANSACAO TipoTransacao,
                      MC.SERIE_NOTA_FISCAL SerieNotaFiscal, 
                      MC.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
                      MC.DTA_ENTRADA_SAIDA DtaEntradaSaida, 
                      MC.STATUS Status, 
                      MC.CONTATO Contato,
                      CL.CLIENTE Cliente,
                      CL.NOME NomeCliente,
                      VD.NOME NomeVendedor,
                      VD.VENDEDOR Vendedor,
                      VD.USUARIO UsuarioVendedor 
                 from VEI_PROPOSTA PP 
                 inner join FAT_VENDEDOR VD 
                  on (VD.EMPRESA = PP.EMPRESA and 
                      VD.REVENDA = PP.REVENDA and 
                      VD.VENDEDOR = PP.VENDEDOR) 
                 inner join CAC_CONTATO CC 
                  on (CC.EMPRESA = PP.EMPRESA and 
                      CC.REVENDA = PP.REVENDA and 
                      CC.CONTATO = PP.CONTATO) 
                 inner join FAT_CLIENTE CL 
                  on (CL.CLIENTE = CC.CLIENTE) 
                 inner join VEI_NEGOCIACAO NE 
                  on (NE.EMPRESA = PP.EMPRESA and 
                      NE.REVENDA = PP.REVENDA and 
                      NE.PROPOSTA = PP.PROPOSTA and 
                      NE.NEGOCIACAO = coalesce(PP.NEGOCIACAO_FINAL,1)) 
                 inner join VEI_VEICULO VV 
                  on (VV.EMPRESA = PP.EMPRESA and 
                      VV.VEICULO = PP.VEICULO) 
                 inner join VEI_MODELO MD 
                  on (MD.EMPRESA = VV.EMPRESA and 
                      MD.MODELO  = VV.MODELO) 
                 left outer join VEI_VEICULO_NF_ADICIONAL AD 
                  on (AD.EMPRESA = VV.EMPRESA and 
                      AD.VEICULO = VV.VEICULO and 
                      AD.TIPO    = 1) 
                 left outer join FAT_MOVIMENTO_CAPA MC 
                  on (MC.EMPRESA = AD.EMPRESA_NF_ADICIONAL and 
                      MC.REVENDA = AD.REVENDA_NF_ADICIONAL and 
                      MC.CONTATO = AD.CONTATO_NF_ADICIONAL) 
                   where PP.EMPRESA = :Empresa 
                   and PP.REVENDA = :Revenda 
                   and VV.DTA_VENDA between {FENLEMEXUtils.DataHoraPSql(filtro.PeriodoInicial.Value.Date.PrimeiraHora(), Conexao.BancoDados())} 
                                    and     {FENLEMEXUtils.DataHoraPSql(filtro.PeriodoFinal.Value.Date.UltimaHora(), Conexao.BancoDados())} 
                   and (:Chassi is null or VV.CHASSI like :Chassi) 
                   and (:NotificacaoCredito is null or VV.NOTIFICACAO_CREDITO = :NotificacaoCredito) 
                   and PP.TIPO_VENDA in ({MontarFiltroTipoVenda(Convert.ToString(filtro.FiltroTipoVenda), parametros)})";

            // Parameters include the TipoVendaN entries that MontarFiltroTipoVenda added while the
            // string above was being built.
            return DbContext.Obter<VeiPropostaControleFinanceiroVendaDiretaModel>
                              (cSql, parametros, transaction);
        }

        /// <summary>
        /// Turns a comma-separated sale-type list into named parameters and returns their
        /// placeholders for the IN clause. For example "'V', 3" adds TipoVenda0 = "V" and
        /// TipoVenda1 = 3 and returns ":TipoVenda0, :TipoVenda1". Values never enter the SQL text,
        /// only parameter names do.
        /// </summary>
        private static string MontarFiltroTipoVenda(string filtroTipoVenda, DynamicParameters parametros)
        {
            var nomes = new List<string>();
            // A null or blank filter gives no items, so no parameters are added and the returned
            // list is empty. Empty pieces such as the one in "1,,2" are dropped and spaces around
            // each item are trimmed.
            var itens = (filtroTipoVenda ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

            for (int i = 0; i < itens.Length; i++)
            {
                string item = itens[i];
                // The index gives each name a distinct suffix. Invariant culture keeps the digits
                // plain whatever the thread culture is.
                string nome = "TipoVenda" + i.ToString(CultureInfo.InvariantCulture);

                // A quoted item becomes a string parameter without its outer quotes, and any
                // doubled quote inside is collapsed, so "'O''B'" becomes O'B. A lone "'" is
                // rejected by the length test and falls through to the numeric check.
                if (item.Length >= 2 && item.StartsWith("'") && item.EndsWith("'"))
                    parametros.Add(nome, item.Substring(1, item.Length - 2).Replace("''", "'"));
                else if (long.TryParse(item, NumberStyles.Integer, CultureInfo.InvariantCulture, out long numero))
                    parametros.Add(nome, numero);
                else
                    throw new BeltaroException("Filtro de tipo de venda inválido.", new StackTrace(true));

                // The colon prefix matches the :Name style used by the rest of these queries.
                nomes.Add(":" + nome);
            }

            // Placeholders are joined in input order, so their order matches the parameter
            // indexes.
            return string.Join(", ", nomes);
        }

        /// <summary>
        /// Rejects a filter that has no start or end date, or whose start is after its end. Equal
        /// dates pass and cover that whole day.
        /// </summary>
        private void validarCamposFiltro(VeiControleFinanceiroVendaDiretaFiltroModel filtro)
        {
            if (!filtro.PeriodoInicial.HasValue || !filtro.PeriodoFinal.HasValue)
                throw new BeltaroException("Data inicial e final devem ser informadas.", new StackTrace(true));

            if (filtro.PeriodoInicial.Value > filtro.PeriodoFinal.Value)
                throw new BeltaroException("Data inicial não pode ser maior que data final.", new StackTrace(true));
        }
        #endregion

        #region DetalhePropostaControleFinanceiroVendaDireta

        /// <summary>
        /// Reads the revenue description, commission and any linked invoice data for one proposal.
        /// The description comes from the first free-description line (ORDEM = 1) of the linked
        /// invoice, or from the branch's intermediation description when no invoice line exists.
        /// The commission always comes from the vehicle.
        /// </summary>
        public VeiDetalhePropostaControleFinanceiroVendaDiretaModel ObterDetalhePropostaControleFinanceiroVendaDireta(int empresa, int revenda, int proposta, IDbTransaction transaction = null)
        {
            // Each join to the next table uses the key columns of the table before it: the
            // vehicle's type-1 link gives the invoice header, and the header gives its
            // free-description lines.
            var cSql = @" select coalesce(FMD.DESCRICAO, PAR.DES_INTERMEDIACAO_CVD) DesReceita, 
                                 VEI.VAL_COMISSAO_CONCESSIONARIA ValComissao, 
                                 FMC.TIPO_TRANSACAO TipoTransacao, 
                                 FMC.SERIE_NOTA_FISCAL SerieNotaFiscal, 
                                 FMC.NUMERO_NOTA_FISCAL NumeroNotaFiscal, 
                                 FMC.DTA_ENTRADA_SAIDA DtaEntradaSaida, 
                                 FMC.CONTATO Contato, 
                                 FMC.STATUS Status,
                                 PRO.PROPOSTA Proposta
                            from VEI_PROPOSTA PRO 
                            inner join VEI_PARAMETRO PAR 
                             on (PAR.EMPRESA = PRO.EMPRESA and 
                                 PAR.REVENDA = PRO.REVENDA) 
                            inner join VEI_VEICULO VEI 
                             on (VEI.EMPRESA = PRO.EMPRESA and 
                                 VEI.VEICULO = PRO.VEICULO) 
                            left outer join VEI_VEICULO_NF_ADICIONAL ADI 
                             on (ADI.EMPRESA = VEI.EMPRESA and 
                                 ADI.VEICULO = VEI.VEICULO and 
                                 ADI.TIPO    = 1) 
                            left outer join FAT_MOVIMENTO_CAPA FMC 
                             on (FMC.EMPRESA = ADI.EMPRESA_NF_ADICIONAL and 
                                 FMC.REVENDA = ADI.REVENDA_NF_ADICIONAL and 
                                 FMC.CONTATO = ADI.CONTATO_NF_ADICIONAL) 
                            left outer join FAT_MOVIMENTO_DESC_LIVRE FMD 
                             on (FMD.EMPRESA = FMC.EMPRESA and 
                                 FMD.REVENDA = FMC.REVENDA and 
                                 FMD.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL and 
                                 FMD.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL and 
                                 FMD.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO and 
                                 FMD.CONTADOR = FMC.CONTADOR and 
                                 FMD.ORDEM = 1) 
                           where PRO.EMPRESA  = :empresa 
                             and PRO.REVENDA  = :revenda 
                             and PRO.PROPOSTA = :proposta";

            // The anonymous object's member names must match the lower-case :empresa, :revenda and
            // :proposta placeholders.
            return DbContext.Obter<VeiDetalhePropostaControleFinanceiroVendaDiretaModel>(cSql, new { empresa, revenda, proposta }, transaction);

        }

        /// <summary>
        /// Flags a receipt whose linked invoice status is "F" or "A" as invalid. Any other status
        /// passes with Valido still true and no message.
        /// </summary>
        public VeiRetornoValidacaoDadosControleFinanceiroModel ValidarStatusReceitaControleFinanceiroVendaDireta(VeiDetalhePropostaControleFinanceiroVendaDiretaModel veiValidacaoDetalheProposta)
        {
            // The status is compared as text, so the char codes are turned into strings before the
            // Contains test.
            string status = veiValidacaoDetalheProposta.Status.ToString();

            VeiRetornoValidacaoDadosControleFinanceiroModel retorno = new VeiRetornoValidacaoDadosControleFinanceiroModel()
            {
                Valido = true
            };

            if (new List<string> { "F", "A" }.Contains(status))
            {
                retorno.Valido = false;
                retorno.Mensagem = "Não é possível selecionar propostas com status Aberta ou Fechada.";
            }

            return retorno;
        }

        /// <summary>
        /// Prepares everything an invoice needs before it is written. It validates and loads
        /// parameters, works out the IRRF and the net value, finds the seller and the department,
        /// creates a contact and a service record, reads the user's cash register, draws two
        /// operation numbers and ensures the invoice's additional data. The returned model carries
        /// the contact, operation numbers, transaction type, client and cash register. These match
        /// fields that the recording model of GravarNotaFiscal reads.
        /// </summary>
        public VeiRetornoValidacaoPropostasGravacaoNotaFiscalModel ValidarPropostasGeracaoNotaFiscal(VeiValidacaoPropostasGravacaoNotaFiscalModel veiValidacaoPropostasGravacaoNotaFiscalModel, ICacContatoModulo cacContatoModulo, IOfiAtendimentoModulo ofiAtendimentoModulo)
        {
            VeiRetornoValidacaoPropostasGravacaoNotaFiscalModel retorno = new VeiRetornoValidacaoPropostasGravacaoNotaFiscalModel();

            VeiParametroGeralModel veiParametroGeral = new VeiParametroGeralModel();

            // Fills veiParametroGeral only when validation gets as far as loading parameters. On
            // an earlier failure the fresh instance from above is left in place.
            VeiRetornoValidacaoDadosControleFinanceiroModel retornoValidacaoParametro = ValidarParametros(veiValidacaoPropostasGravacaoNotaFiscalModel, ref veiParametroGeral);

            // Runs before the validity check and outside the try, so this 412 error reaches the
            // caller unwrapped. Errors raised inside the try get the prefix added in the catch
            // below.
            if (!string.IsNullOrEmpty(veiParametroGeral.DesIntermediacaoCvd) && veiParametroGeral.DesIntermediacaoCvd.Length > 30)
                throw new BeltaroException("A descrição da operação não pode ser maior que 30 caracteres. Favor alterar o seguinte parâmetro: Manutenção dos Parâmetros de Veículos -> Venda Direta -> Descrição do serviço de intermediação.", statusCode: 412);

            try
            {
                // A failed validation becomes an exception here, which the catch then rewraps with
                // its prefix.
                if (!retornoValidacaoParametro.Valido)
                    throw new BeltaroException(retornoValidacaoParametro.Mensagem, new StackTrace(true));

                if (veiValidacaoPropostasGravacaoNotaFiscalModel.ReterIRRF)
                {
                    // With a 1.5 percent rate on a total of 2000, IRRF is 30 and ValorCompra is
                    // 1970.
                    retorno.ValorIRRF = CaclcularIRRF(veiValidacaoPropostasGravacaoNotaFiscalModel.PercentualIRRF, veiValidacaoPropostasGravacaoNotaFiscalModel.ValorTotal);
                    retorno.ValorCompra = veiValidacaoPropostasGravacaoNotaFiscalModel.ValorTotal - retorno.ValorIRRF;
                }
                else
                {
                    retorno.ValorCompra = veiValidacaoPropostasGravacaoNotaFiscalModel.ValorTotal;
                }

                MelveLin.Faturamento.Modulo.FatVendedorModulo vendedorModulo = new MelveLin.Faturamento.Modulo.FatVendedorModulo(DbContext);
                int vendedorUsuario = vendedorModulo.VendedorUsuario(veiValidacaoPropostasGravacaoNotaFiscalModel.Empresa, veiValidacaoPropostasGravacaoNotaFiscalModel.Revenda, veiValidacaoPropostasGravacaoNotaFiscalModel.Usuario);

                // With more than one proposal the department chosen on the request is used, and
                // validation has already rejected a zero value there. With exactly one proposal,
                // that proposal's own department is used. Validation also guarantees the list is
                // not empty, so index 0 exists.
                int departamento = veiValidacaoPropostasGravacaoNotaFiscalModel.Propostas.Count > 1
                                ? veiValidacaoPropostasGravacaoNotaFiscalModel.Departamento
                                : veiValidacaoPropostasGravacaoNotaFiscalModel.Propostas[0].Departamento;

                // The contact number created here is later used as the invoice number and as the
                // key for the additional data and the vehicle links.
                int contato = CriarNovoContato(veiValidacaoPropostasGravacaoNotaFiscalModel, veiParametroGeral, cacContatoModulo, departamento);

                UsuariosModulo usuariosModulo = new UsuariosModulo();
                int? caixaUsuarioRevenda = usuariosModulo.BuscaCaixaUsuarioRevenda(veiValidacaoPropostasGravacaoNotaFiscalModel.Empresa,
                                                                                   veiValidacaoPropostasGravacaoNotaFiscalModel.Revenda,
                                                                                   veiValidacaoPropostasGravacaoNotaFiscalModel.Usuario);

                InserirAtendimento(veiValidacaoPropostasGravacaoNotaFiscalModel, contato, departamento, vendedorUsuario, ofiAtendimentoModulo);

                // Must be assigned before the two Inserir*Operacao calls below, which draw their
                // numbers through it.
                funcoesGerais = new FuncoesGerais(DbContext);

                retorno.FatOperacao = InserirFatOperacao(veiValidacaoPropostasGravacaoNotaFiscalModel);
                retorno.GerOperacao = InserirGerOperacao(veiValidacaoPropostasGravacaoNotaFiscalModel, veiParametroGeral);
                retorno.TipoTransacao = veiParametroGeral.TipoTransacaoCvd;
                retorno.Cliente = veiParametroGeral.ClienteCvd;
                retorno.CaixaUsuarioRevenda = caixaUsuarioRevenda;

                // Runs after the contact exists because the additional data is keyed by it.
                InserirFatDadoAdicional(veiValidacaoPropostasGravacaoNotaFiscalModel, contato);

                retorno.Contato = contato;
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Ocorreu um erro ao validar os dados das propostas enviadas: " + ex.Message, new StackTrace(ex));
            }

            return retorno;
        }
        /// <summary>
        /// Runs the checks in a fixed order and returns at the first failure with its message:
        /// proposals present, a nonzero IRRF rate when IRRF is retained, a department when more
        /// than one proposal is selected, the direct-sale parameters complete, and a positive
        /// total. Parameters are loaded through the ref argument only after the first three checks
        /// pass.
        /// </summary>
        private VeiRetornoValidacaoDadosControleFinanceiroModel ValidarParametros(VeiValidacaoPropostasGravacaoNotaFiscalModel veiValidacaoPropostasGravacaoNotaFiscalModel, ref VeiParametroGeralModel veiParametroGeral, DbTransaction transaction = null)
        {
            VeiRetornoValidacaoDadosControleFinanceiroModel retorno = new VeiRetornoValidacaoDadosControleFinanceiroModel()
            {
                Valido = true
            };

            if (veiValidacaoPropostasGravacaoNotaFiscalModel.Propostas == null || !veiValidacaoPropostasGravacaoNotaFiscalModel.Propostas.Any())
            {
                retorno.Valido = false;
                retorno.Mensagem = "Nenhuma proposta foi selecionada.";
                return retorno;
            }

            // Only a rate of exactly zero is rejected here, and only when retention is requested.
            if (veiValidacaoPropostasGravacaoNotaFiscalModel.ReterIRRF && veiValidacaoPropostasGravacaoNotaFiscalModel.PercentualIRRF == 0)
            {
                retorno.Valido = false;
                retorno.Mensagem = "É necessário informar um percentual de IRRF.";
                return retorno;
            }

            if (veiValidacaoPropostasGravacaoNotaFiscalModel.Propostas.Count > 1 && veiValidacaoPropostasGravacaoNotaFiscalModel.Departamento == 0)
            {
                retorno.Valido = false;
                retorno.Mensagem = "Nenhum departamento selecionado.";
                return retorno;
            }

            VeiParametroModulo veiParametroModulo = new VeiParametroModulo(DbContext);
            // Both callers in this class pass no transaction, so the parameters are read with the
            // default of null.
            veiParametroGeral = veiParametroModulo.ObterVeiParametro(veiValidacaoPropostasGravacaoNotaFiscalModel.Empresa,
                                                                     veiValidacaoPropostasGravacaoNotaFiscalModel.Revenda, transaction);

            // The helper returns true when something is missing, so true here means invalid.
            if (ValidarParametrosComissaoVendaDireta(veiParametroGeral))
            {
                retorno.Valido = false;
                retorno.Mensagem = @"As informações na aba <Venda Direta> dos parâmetros de veículos não foram totalmente preenchidas.";
                return retorno;
            }

            // A zero or negative total is rejected, so every later division of the total into IRRF
            // and net value starts from a positive amount.
            if (veiValidacaoPropostasGravacaoNotaFiscalModel.ValorTotal <= 0)
            {
                retorno.Valido = false;
                retorno.Mensagem = @"O valor da comissão de venda direta da(s) proposta(s) ' +
        'selecionada(s) está menor ou igual a zero.";
                return retorno;
            }

            return retorno;
        }

        /// <summary>
        /// Returns true when any of the nine direct-sale parameters is null. Later code calls
        /// .Value on several of these, such as TipoContatoCvd, ClienteCvd and TributaCvd, and it
        /// depends on this check having passed.
        /// </summary>
        private bool ValidarParametrosComissaoVendaDireta(VeiParametroGeralModel veiParametroGeral)
        {
            if (veiParametroGeral.TipoTransacaoCvd == null ||
                veiParametroGeral.DesIntermediacaoCvd == null ||
                veiParametroGeral.ClienteCvd == null ||
                veiParametroGeral.TributaCvd == null ||
                veiParametroGeral.CodfiscalOperacaoCvd == null ||
                veiParametroGeral.TipoContatoCvd == null ||
                veiParametroGeral.SubTipoContatoCvd == null ||
                veiParametroGeral.FormaContatoCvd == null ||
                veiParametroGeral.OrigemTrafegoCvd == null)

                return true;

            return false;
        }

        /// <summary>
        /// The rate is a percentage, so it is divided by 100 first. A rate of 1.5 on 2000 gives
        /// 2000 × 0.015 = 30. The decimal type keeps the result free of binary rounding.
        /// </summary>
        private decimal CaclcularIRRF(decimal percentual, decimal valorTotal)
        {
            return (valorTotal * (percentual / 100));
        }

        /// <summary>
        /// Records a service entry for the new contact, tied to the chosen department and to the
        /// seller code found for the user.
        /// </summary>
        private void InserirAtendimento(VeiValidacaoPropostasGravacaoNotaFiscalModel veiValidacaoPropostasGravacaoNotaFiscalModel, int contato, int departamento, int vendedorUsuario, IOfiAtendimentoModulo ofiAtendimentoModulo, DbTransaction transaction = null)
        {

            // Situacao 9 and BrirazoSolicitacao 1 create the record in that state directly. Origem
            // 'V' marks it as created from the vehicle module.
            OfiAtendimento ofiAtendimento = new OfiAtendimento()
            {
                Empresa = veiValidacaoPropostasGravacaoNotaFiscalModel.Empresa,
                Revenda = veiValidacaoPropostasGravacaoNotaFiscalModel.Revenda,
                Contato = contato,
                Origem = 'V',
                Situacao = 9,
                Departamento = departamento,
                Vendedor = vendedorUsuario,
                BrirazoSolicitacao = 1
            };

            ofiAtendimentoModulo.InserirOfiAtendimento(ofiAtendimento, transaction);
        }

        /// <summary>
        /// Opens a contact for the intermediation service using the branch's direct-sale
        /// parameters. The user is passed both as the opener and as the responsible person. The
        /// .Value reads are safe only because ValidarParametrosComissaoVendaDireta rejected null
        /// values for them. The returned number identifies the contact everywhere afterwards.
        /// </summary>
        private int CriarNovoContato(VeiValidacaoPropostasGravacaoNotaFiscalModel veiValidacaoPropostasGravacaoNotaFiscalModel,
                                     VeiParametroGeralModel veiParametroGeral,
                                     ICacContatoModulo cacContatoModulo,
                                     int departamento,
                                     DbTransaction transaction = null)
        {
            return cacContatoModulo.NovoContato("F",
                                                         veiParametroGeral.DesIntermediacaoCvd,
                                                         BeltaroEnumEnums.EnumAtivoPassivo.Ativo.ObterDescricao(),
                                                         "P",
                                                         departamento,
                                                         veiParametroGeral.TipoContatoCvd.Value,
                                                         veiParametroGeral.SubTipoContatoCvd.Value,
                                                         veiValidacaoPropostasGravacaoNotaFiscalModel.Usuario,
                                                         veiValidacaoPropostasGravacaoNotaFiscalModel.Usuario,
                                                         veiParametroGeral.ClienteCvd.Value,
                                                         veiParametroGeral.FormaContato,
                                                         veiParametroGeral.OrigemTrafegoCvd.Value,
                                                         veiValidacaoPropostasGravacaoNotaFiscalModel.Empresa,
                                                         veiValidacaoPropostasGravacaoNotaFiscalModel.Revenda, 0, transaction: transaction);
        }

        /// <summary>
        /// Draws the next FAT_OPERACAO number, stores an operation row with it and the current UTC
        /// time, and returns the number. It relies on funcoesGerais having been assigned by the
        /// caller.
        /// </summary>
        private int InserirFatOperacao(VeiValidacaoPropostasGravacaoNotaFiscalModel veiValidacaoPropostasGravacaoNotaFiscalModel, DbTransaction transaction = null)
        {
            int numeroOperacao = funcoesGerais.BuscaProximoNumero("FAT_OPERACAO", "OPERACAO", 1, "", 0);

            var fatOperacao = new FatOperacaoModel
            {
                Empresa = veiValidacaoPropostasGravacaoNotaFiscalModel.Empresa,
                Revenda = veiValidacaoPropostasGravacaoNotaFiscalModel.Revenda,
                Operacao = numeroOperacao,
                DtaOperacao = DateTime.UtcNow
            };

            new MelveLin.Faturamento.Modulo.FatOperacaoModulo().CriaRegistroFatOperacao(fatOperacao, transaction);
            return numeroOperacao;
        }

        /// <summary>
        /// Same pattern as InserirFatOperacao for GER_OPERACAO, and it also records the
        /// intermediation description and the user.
        /// </summary>
        private int InserirGerOperacao(VeiValidacaoPropostasGravacaoNotaFiscalModel veiValidacaoPropostasGravacaoNotaFiscalModel, VeiParametroGeralModel veiParametroGeral, DbTransaction transaction = null)
        {
            int numeroOperacao = funcoesGerais.BuscaProximoNumero("GER_OPERACAO", "OPERACAO", 1, "", 0);

            var gerOperacao = new GerOperacaoModel
            {
                Empresa = veiValidacaoPropostasGravacaoNotaFiscalModel.Empresa,
                Revenda = veiValidacaoPropostasGravacaoNotaFiscalModel.Revenda,
                Operacao = numeroOperacao,
                DtaOperacao = DateTime.UtcNow,
                DesOperacao = veiParametroGeral.DesIntermediacaoCvd,
                Usuario = veiValidacaoPropostasGravacaoNotaFiscalModel.Usuario
            };
            new GerOperacaoModulo().CriaRegistroGerOperacao(gerOperacao, transaction);
            return numeroOperacao;
        }

        /// <summary>
        /// Looks for additional data under this contact with origin 'L' and creates it only when
        /// none exists, so a repeated call for the same contact adds nothing.
        /// </summary>
        private void InserirFatDadoAdicional(VeiValidacaoPropostasGravacaoNotaFiscalModel veiValidacaoPropostasGravacaoNotaFiscalModel, int contato, DbTransaction transaction = null)
        {
            var fatDadoAdicionalModulo = new MelveLin.Faturamento.Modulo.FatDadoAdicionalModulo();

            var consultaDadoAdicional = fatDadoAdicionalModulo.ObterRegistroFatDadoAdicional(new FatDadoAdicionalModel()
            {
                Empresa = veiValidacaoPropostasGravacaoNotaFiscalModel.Empresa,
                Revenda = veiValidacaoPropostasGravacaoNotaFiscalModel.Revenda,
                Contato = contato,
                Origem = 'L'
            }, transaction);

            if (consultaDadoAdicional == null)
            {
                fatDadoAdicionalModulo.CriaRegistroFatDadoAdicional(new FatDadoAdicionalModel()
                {
                    Empresa = veiValidacaoPropostasGravacaoNotaFiscalModel.Empresa,
                    Revenda = veiValidacaoPropostasGravacaoNotaFiscalModel.Revenda,
                    Contato = contato,
                    Origem = 'L',
                    IndicadorPresenca = 9,
                    ConsumidorFinal = EnumSimNao.Nao.ObterDescricao().ToChar(),
                    PesoLiquido = 0.0,
                    PesoBruto = 0.0
                }, transaction);
            }
        }
        #endregion

        #region Gravacao Nota Fiscal
        /// <summary>
        /// Writes the invoice for the selected proposals. The parameters are validated again first,
        /// and a failure there is returned before any transaction is opened. After that, every
        /// write shares one transaction. Any exception rolls the whole invoice back and comes back
        /// in Sucesso and Mensagem instead of being thrown.
        /// </summary>
        public VeiRetornoGravacaoNotaFiscalPropostasModel GravarNotaFiscal(VeiGravacaoNotaFiscalPropostasModel veiGravacaoNotaFiscalPropostasModel)
        {
            VeiRetornoGravacaoNotaFiscalPropostasModel retorno = new VeiRetornoGravacaoNotaFiscalPropostasModel()
            {
                Sucesso = true,
                Mensagem = @"Item(ns) enviado(s) ao Frente de Caixa."
            };

            VeiParametroGeralModel veiParametroGeral = new VeiParametroGeralModel();

            // Repeats the checks that ran in ValidarPropostasGeracaoNotaFiscal and reloads the
            // direct-sale parameters the writes below use.
            var retornoValidacaoParametro = ValidarParametros(veiGravacaoNotaFiscalPropostasModel, ref veiParametroGeral);
            if (!retornoValidacaoParametro.Valido)
            {
                retorno.Sucesso = retornoValidacaoParametro.Valido;
                retorno.Mensagem = retornoValidacaoParametro.Mensagem;
                return retorno;
            }

            var transaction = DbContext.IniciaTransacao();
            try
            {
                // The header comes first because the line and front-of-cash rows written
                // afterwards share its company, branch, transaction type, contact-based number and
                // series.
                GravarFatMovimentoCapaBase(veiGravacaoNotaFiscalPropostasModel, veiParametroGeral, transaction);

                // Lines are numbered from 1 in proposal order, and the ordem++ below advances the
                // count for each proposal.
                int ordem = 1;

                foreach (var proposta in veiGravacaoNotaFiscalPropostasModel.Propostas)
                {
                    // Each line uses its own proposal's revenue entry for its description and commission.
                    // A missing entry throws, which rolls back the whole invoice.
                    GravarFatMovimentoDescLivre(veiGravacaoNotaFiscalPropostasModel, veiParametroGeral, proposta, veiGravacaoNotaFiscalPropostasModel.Receitas.First(r => r.Proposta.ToString() == proposta.Proposta), ordem++, transaction);

                    // Repoints the vehicle's type-1 link at this invoice's contact so the listing
                    // and detail queries find the new invoice.
                    AtualizarVeiVeiculoNfAdicional(veiGravacaoNotaFiscalPropostasModel, proposta, transaction);
                }

                GravarFatFrenteCaixa(veiGravacaoNotaFiscalPropostasModel, veiParametroGeral, transaction);

                // Commit is reached only when the header, every line, every link and the
                // front-of-cash entry have all succeeded.
                DbContext.CommitTransaction(transaction);
            }
            catch (BeltaroException ex)
            {
                retorno.Sucesso = false;
                retorno.Mensagem = ex.Message;
                DbContext.RollbackTransaction(transaction);
            }
            catch (Exception ex)
            {
                retorno.Sucesso = false;
                retorno.Mensagem = ex.Message;
                DbContext.RollbackTransaction(transaction);
            }
            finally
            {
                // Runs on both success and failure, after the commit or the rollback has finished
                // with the transaction.
                transaction.Dispose();
            }

            return retorno;
        }

        /// <summary>
        /// Writes the invoice header. The contact number serves as the invoice number under series
        /// "DL" with counter 0. The net total is the gross value minus IRRF, so 2000 with 30
        /// retained gives 1970, while the IRRF base stays at 2000. Any failure is rethrown as a
        /// generic header error.
        /// </summary>
        private void GravarFatMovimentoCapaBase(VeiGravacaoNotaFiscalPropostasModel veiGravacaoNotaFiscalPropostasModel, VeiParametroGeralModel veiParametroGeral, IDbTransaction transaction = null)
        {
            try
            {
                var fatMovimentoCapaDadosModel = new FatMovimentoCapaDadosModel()
                {
                    Empresa = veiGravacaoNotaFiscalPropostasModel.Empresa,
                    Revenda = veiGravacaoNotaFiscalPropostasModel.Revenda,
                    TipoTransacao = veiParametroGeral.TipoTransacaoCvd,
                    NumeroNotaFiscal = veiGravacaoNotaFiscalPropostasModel.Contato,
                    SerieNotaFiscal = "DL",
                    Contador = 0,
                    DtaEntradaSaida = DateTime.UtcNow,
                    DtaDocumento = DateTime.UtcNow,
                    Modalidade = 'L',
                    Status = 'A',
                    ViaTransporte = 1,
                    Fatoperacao = veiGravacaoNotaFiscalPropostasModel.FatOperacao,
                    Cliente = (int?)veiParametroGeral.ClienteCvd,
                    Departamento = veiGravacaoNotaFiscalPropostasModel.Departamento,
                    Operacao = veiGravacaoNotaFiscalPropostasModel.Operacao,
                    Usuario = veiGravacaoNotaFiscalPropostasModel.Usuario,
                    Contato = veiGravacaoNotaFiscalPropostasModel.Contato,
                    TotNotaFiscal = veiGravacaoNotaFiscalPropostasModel.ValorTotal - veiGravacaoNotaFiscalPropostasModel.ValorIRRF,
                    TotMercadoria = 0.00M,
                    Cancelar = 'C',
                    IntegracaoLivroFiscal = EnumSimNao.Sim.ObterDescricao().ToChar(),
                    IntegraSpedPisCofins = EnumSimNao.Sim.ObterDescricao().ToChar(),
                    PctIrrf = (double)veiGravacaoNotaFiscalPropostasModel.PercentualIRRF,
                    ValImpostoRenda = veiGravacaoNotaFiscalPropostasModel.ValorIRRF,
                    BaseImpostoRenda = veiGravacaoNotaFiscalPropostasModel.ValorTotal
                };

                new MelveLin.Faturamento.Modulo.FatMovimentoCapaModulo(DbContext).CriaRegistroFatMovimentoCapa(fatMovimentoCapaDadosModel, transaction);
            }
            catch (Exception ex)
            {
                throw new BeltaroException("ERRO ao gravar capa da nota fiscal", new StackTrace(ex));
            }
        }

        /// <summary>
        /// Writes one invoice line for one vehicle using the same header keys, so the line attaches
        /// to the header written before it. The line's value is that proposal's own commission,
        /// while the IRRF fields repeat the invoice-wide values. The caller supplies the line
        /// number. Failures are rethrown with the vehicle number in the message.
        /// </summary>
        private void GravarFatMovimentoDescLivre(VeiGravacaoNotaFiscalPropostasModel veiGravacaoNotaFiscalPropostasModel, VeiParametroGeralModel veiParametroGeral, VeiPropostaControleFinanceiroVendaDiretaModel proposta, VeiDetalhePropostaControleFinanceiroVendaDiretaModel receita, int ordem, IDbTransaction transaction = null)
        {
            try
            {
                var fatMovimentoDescLivre = new FatMovimentoDescLivreModel()
                {
                    Empresa = veiGravacaoNotaFiscalPropostasModel.Empresa,
                    Revenda = veiGravacaoNotaFiscalPropostasModel.Revenda,
                    TipoTransacao = veiParametroGeral.TipoTransacaoCvd,
                    NumeroNotaFiscal = veiGravacaoNotaFiscalPropostasModel.Contato,
                    SerieNotaFiscal = "DL",
                    Contador = 0,
                    Ordem = ordem++,
                    CodigoItem = proposta.Veiculo,
                    Descricao = receita.DesReceita,
                    Quantidade = 1,
                    ValTotalNotaItem = receita.ValComissao.Value,
                    CodfiscalOperacao = veiParametroGeral.CodfiscalOperacaoCvd,
                    CodigoTributacao = veiParametroGeral.TributaCvd.Value,
                    Tipo = EnumSimNao.Sim.ObterDescricao().ToChar(),
                    IncideIrrf = veiGravacaoNotaFiscalPropostasModel.ReterIRRF ? 'S' : 'N',
                    ValDescontoIrrf = veiGravacaoNotaFiscalPropostasModel.ValorIRRF,
                    BaseDescontoIrrf = veiGravacaoNotaFiscalPropostasModel.ValorTotal,
                    PctIrrf = (double)veiGravacaoNotaFiscalPropostasModel.PercentualIRRF
                };

                new MelveLin.Faturamento.Modulo.FatMovimentoDescLivreModulo(DbContext).CriaRegistroFatMovimentoDescLivre(fatMovimentoDescLivre, transaction);
            }
            catch (Exception ex)
            {
                throw new BeltaroException($"ERRO ao gravar comissão venda direta do veículo {proposta.Veiculo}", new StackTrace(ex));
            }
        }

        /// <summary>
        /// Queues the invoice in the front of cash under the same contact and transaction type,
        /// with the cash register of the recording model. This is the step behind the default
        /// success message.
        /// </summary>
        private void GravarFatFrenteCaixa(VeiGravacaoNotaFiscalPropostasModel veiGravacaoNotaFiscalPropostasModel, VeiParametroGeralModel veiParametroGeral, IDbTransaction transaction = null)
        {
            try
            {
                var fatFrenteCaixa = new FatFrenteCaixaModel()
                {
                    Empresa = veiGravacaoNotaFiscalPropostasModel.Empresa,
                    Revenda = veiGravacaoNotaFiscalPropostasModel.Revenda,
                    Contato = veiGravacaoNotaFiscalPropostasModel.Contato,
                    Origem = 'L',
                    Situacao = 'P',
                    TipoOs = "X",
                    TipoTransacao = veiParametroGeral.TipoTransacaoCvd,
                    TipoOperacao = 'S',
                    Seguradora = 'N',
                    Caixa = veiGravacaoNotaFiscalPropostasModel.CaixaUsuarioRevenda,
                    EnviadoSefaz = 'N'
                };
                new MelveLin.Faturamento.Modulos.FatFrenteCaixaModulo(DbContext).CriaRegistroFatFrenteCaixa(fatFrenteCaixa, transaction);
            }
            catch (Exception ex)
            {
                throw new BeltaroException("ERRO ao gravar no frente de caixa.", new StackTrace(ex));
            }
        }

        /// <summary>
        /// Deletes the vehicle's current type-1 additional-invoice link and creates a new one
        /// pointing at this invoice's company, branch and contact. The vehicle therefore ends with
        /// this invoice as its type-1 link, whatever it pointed to before.
        /// </summary>
        private void AtualizarVeiVeiculoNfAdicional(VeiGravacaoNotaFiscalPropostasModel veiGravacaoNotaFiscalPropostasModel,
                                                    VeiPropostaControleFinanceiroVendaDiretaModel proposta,
                                                    IDbTransaction transaction = null)
        {
            VeiVeiculoNfAdicionalModulo veiVeiculoNfAdicionalModulo = new VeiVeiculoNfAdicionalModulo(DbContext);
            try
            {
                // The delete runs first so the create below does not meet an earlier type-1 row
                // for the same vehicle.
                veiVeiculoNfAdicionalModulo.ExcluiRegistroVeiVeiculoNfAdicional(proposta.Empresa, proposta.Veiculo, 1, transaction);

                var veiveiculoNfAdicional = new VeiVeiculoNfAdicionalModel()
                {
                    Empresa = proposta.Empresa,
                    Veiculo = proposta.Veiculo,
                    Tipo = 1,
                    EmpresaNfAdicional = veiGravacaoNotaFiscalPropostasModel.Empresa,
                    RevendaNfAdicional = veiGravacaoNotaFiscalPropostasModel.Revenda,
                    ContatoNfAdicional = veiGravacaoNotaFiscalPropostasModel.Contato
                };

                veiVeiculoNfAdicionalModulo.CriaRegistroVeiVeiculoNfAdicional(veiveiculoNfAdicional, transaction);
            }
            catch (Exception ex)
            {
                throw new BeltaroException("ERRO ao atualizar notas adicionais.", new StackTrace(ex));
            }
        }
        #endregion
    }
}
