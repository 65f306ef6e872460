/*
 * Reads per-dealership settings from GER_REVENDA and a few parameter tables, keyed by an
 * EMPRESA/REVENDA pair, and turns them into booleans, raw flags, models or selection lists. Brand
 * checks fetch MARCA and pass it with a brand code to CNPMarcas.VerificaMarca. Most flag readers
 * treat only a stored 'S' as true, so a null column or a missing row reads as false. Instance
 * methods query through base.DbContext with bound parameters, while the static ones interpolate
 * values into the SQL and run it through Conexao.GetInstance(). The SelRegistro builders set SQL,
 * key columns and separators on a selection component, then call execute and return it.
 */
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Geral;
using System.Linq;
using System.Globalization;
using Newtonsoft.Json;
using MelveLin.DTO.Requests.Financeiro;

namespace MelveLin.Geral.Modulos
{
    public partial class GerRevendaModulo : Infra.Modulos.BaseModulo
    {
        #region Marcas

        /// <summary>
        /// Reads the dealership's MARCA and asks CNPMarcas.VerificaMarca whether it matches the
        /// code "TOYO|LX"; how that code is matched is up to VerificaMarca. The catch turns any
        /// exception from the query or the check into false, so a database error looks the same as
        /// another brand.
        /// </summary>
        public bool MarcaSelrozo(int empresa, int revenda)
        {
            try
            {
                string cmdText = $"select MARCA from GER_REVENDA where EMPRESA = :empresa and REVENDA = :revenda";
                string marca = base.DbContext.ExecuteScalar<string>(cmdText, new { empresa, revenda });

                // The empty-string test does not stop a null MARCA, such as from a missing row,
                // which is passed to VerificaMarca as is; the ObterMarca-based checks below
                // replace null with "" first.
                return (marca != "" && CNPMarcas.VerificaMarca(marca, "TOYO|LX"));
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Differs from MarcaSelrozo only in the brand code passed to VerificaMarca.
        /// </summary>
        public bool MarcaGm(int empresa, int revenda)
        {
            try
            {
                string cmdText = $"select MARCA from GER_REVENDA where EMPRESA = :empresa and REVENDA = :revenda";
                string marca = base.DbContext.ExecuteScalar<string>(cmdText, new { empresa, revenda });

                // Same pattern as MarcaSelrozo. An error returns false.
                return (marca != "" && CNPMarcas.VerificaMarca(marca, "GM"));
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Differs from MarcaSelrozo only in the brand code, "HOND".
        /// </summary>
        public bool MarcaLorneren(int empresa, int revenda)
        {
            try
            {
                string cmdText = $"select MARCA from GER_REVENDA where EMPRESA = :empresa and REVENDA = :revenda";
                string marca = base.DbContext.ExecuteScalar<string>(cmdText, new { empresa, revenda });

                // Same pattern as MarcaSelrozo. An error returns false.
                return (marca != "" && CNPMarcas.VerificaMarca(marca, "HOND"));
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Replaces a null result from ObterMarca with "" before the check. There is no try/catch
        /// here, so any exception reaches the caller instead of becoming false.
        /// </summary>
        public bool MarcaFord(int empresa, int revenda)
        {
            return CNPMarcas.VerificaMarca(ObterMarca(empresa, revenda) ?? "", "FORD");
        }

        /// <summary>
        /// Because of the inner join and the fixed MARCA filter, a row comes back only for a
        /// dealership of that brand that also has an NIS_PARAMETRO row. When there is no such row,
        /// the null result becomes "N" through ??, so the answer is false.
        /// </summary>
        public bool EcommerceDrabetix(int empresa, int revenda)
        {
            var parametro = base.DbContext.Obter<string>(
                    @" SELECT  NP.UTILIZA_ECOMMERCE
                                                FROM    GER_REVENDA REV
                                                INNER   JOIN NIS_PARAMETRO NP
                                                ON      NP.EMPRESA = REV.EMPRESA
                                                AND     NP.REVENDA = REV.REVENDA
                                                WHERE   REV.EMPRESA = :Empresa
                                                AND     REV.REVENDA = :Revenda
                                                AND     REV.MARCA = 'NISS'",
                new { Empresa = empresa, Revenda = revenda }) ?? "N";

            // string.Equals is ordinal and case-sensitive, so "s" or "S " gives false.
            return parametro.Equals("S");
        }

        /// <summary>
        /// The query returns the literal 'S' only when the dealership matches the MARCA filter, has
        /// a FOR_PARAMETRO row and has FREQUENCIA_LEADS above zero. For example, FREQUENCIA_LEADS =
        /// 0 yields no row, so the result is null, then "N", then false.
        /// </summary>
        public bool FordFacilDireto(int empresa, int revenda)
        {
            var parametro = base.DbContext.Obter<string>(
                    @" SELECT  'S' FordFacilDireto
                                                FROM    GER_REVENDA REV
                                                INNER   JOIN FOR_PARAMETRO FPA
                                                ON      FPA.EMPRESA = REV.EMPRESA
                                                AND     FPA.REVENDA = REV.REVENDA
                                                WHERE   REV.EMPRESA = :Empresa
                                                AND     REV.REVENDA = :Revenda
                                                AND     REV.MARCA = 'FORD'
                                                AND     FPA.FREQUENCIA_LEADS > 0",
                new { Empresa = empresa, Revenda = revenda }) ?? "N";

            return parametro.Equals("S");
        }

        /// <summary>
        /// COALESCE maps a null USA_MOV_INTERNA to 'N', while ?? "N" covers the case where the
        /// dealership has no PEC_PARAMETRO_MOV_INTERNA row. Either way the result is false.
        /// </summary>
        public bool UsaMovInterna(int empresa, int revenda)
        {
            var parametro = base.DbContext.Obter<string>(
                    @" SELECT  COALESCE(USA_MOV_INTERNA, 'N') UsaMovInterna
                                                FROM    PEC_PARAMETRO_MOV_INTERNA
                                                WHERE   EMPRESA = :Empresa
                                                AND     REVENDA = :Revenda",
                new { Empresa = empresa, Revenda = revenda }) ?? "N";

            return parametro.Equals("S");
        }

        /// <summary>
        /// Takes no empresa or revenda. It reads GER_PARAM_CORINGA for any parameter whose name
        /// contains UTILIZA-COAF, so the flag applies to the whole database rather than to one
        /// dealership.
        /// </summary>
        public bool GetUsaCoaf()
        {
            try
            {
                string cmdText = $"SELECT VALOR FROM GER_PARAM_CORINGA where PARAMETRO like '%UTILIZA-COAF%'";
                char? retorno = base.DbContext.ExecuteScalar<char?>(cmdText);
                // A null VALOR becomes 'N'. Only the exact char 'S' is true, and an exception is
                // returned as false by the catch.
                return retorno.GetValueOrDefault('N') == 'S';
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// This method and the four below have the same shape as MarcaFord and differ only in the
        /// brand code string.
        /// </summary>
        public bool MarcaScania(int empresa, int revenda)
        {
            return CNPMarcas.VerificaMarca(ObterMarca(empresa, revenda) ?? "", "SCA");
        }

        public bool MarcaRennotia(int empresa, int revenda)
        {
            return CNPMarcas.VerificaMarca(ObterMarca(empresa, revenda) ?? "", "RENNOTIA");
        }

        public bool MarcaHd(int empresa, int revenda)
        {
            return CNPMarcas.VerificaMarca(ObterMarca(empresa, revenda) ?? "", "HAR");
        }

        public bool MarcaRalretor(int empresa, int revenda)
        {
            return CNPMarcas.VerificaMarca(ObterMarca(empresa, revenda) ?? "", "RALRETOR");
        }

        public bool MarcaVw(int empresa, int revenda)
        {
            return CNPMarcas.VerificaMarca(ObterMarca(empresa, revenda) ?? "", "VW");
        }

        /// <summary>
        /// Reads the BLOQ_CLIENTE_OUTROS flag. A null column becomes 'N', only 'S' is true, and any
        /// exception is returned as false.
        /// </summary>
        public bool BloqueiaClienteOutros(int empresa, int revenda)
        {
            try
            {
                string cmdText = $@"SELECT BLOQ_CLIENTE_OUTROS  
				               FROM GER_REVENDA 
				              WHERE EMPRESA = :empresa 
					            AND REVENDA = :revenda ";
                char? retorno = base.DbContext.ExecuteScalar<char?>(cmdText, new { empresa, revenda });
                return retorno.GetValueOrDefault('N') == 'S';
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region SelRevendaDuplicada

        /// <summary>
        /// Lists EMPRESA, REVENDA and RAZAO_SOCIAL for one company or for several, ordered by
        /// REVENDA, in a selection component whose key is the Emp./Rev. pair.
        /// </summary>
        public SelRegistro SelRevendaDuplicada(ObterRevenda pFiltro, bool MultiplaEscolha)
        {
            string CmdText = @" select EMPRESA, REVENDA, RAZAO_SOCIAL
                           from GER_REVENDA ";

            // A non-null ListaEmpresas is a comma-separated string that ListaInteiros turns into
            // an IN list; for example " 1, 3" becomes "where Empresa in (1,3)". An empty or
            // non-numeric list makes int.Parse throw, and nothing here catches that.
            if (pFiltro.ListaEmpresas != null)
            {
                CmdText += @" where Empresa in (" + ListaInteiros(pFiltro.ListaEmpresas) + ") ";
            }
            else
            {
                // Without a list, the single pFiltro.Empresa value is written into the SQL text.
                CmdText += $" where Empresa = {pFiltro.Empresa} ";
            }

            CmdText += @" order by REVENDA ";

            SelRegistro oSelecionar = new SelRegistro();
            oSelecionar.fChaveTipoString = false;
            // The two key captions match the first two Colunas, so each record is keyed by its
            // company and dealership numbers. These are joined by fSeparadorCampo, and selected
            // records are joined by fSeparadorRegistro.
            oSelecionar.fCampoChave = "Emp.;Rev.";
            oSelecionar.fSeparadorCampo = ".";
            oSelecionar.fSeparadorRegistro = ",";
            oSelecionar.fCommandText = CmdText;
            oSelecionar.Colunas = new String[] { "Emp.", "Rev.", "Descrição" };
            oSelecionar.fIndice = 0;
            oSelecionar.fMultiplaEscolha = MultiplaEscolha;
            oSelecionar.fSelecionados = pFiltro.Selecionados;
            // execute runs with whatever fields are set at that moment, so every property must be
            // assigned before this call.
            oSelecionar.execute();

            return oSelecionar;
        }

        /// <summary>
        /// Trims each comma-separated item, parses it as an invariant-culture integer and writes it
        /// back, so only integer text reaches the SQL. For example, "1, 02 ,-3" becomes "1,2,-3". A
        /// blank item throws FormatException, and a value outside the int range throws
        /// OverflowException.
        /// </summary>
        private static string ListaInteiros(string lista)
        {
            return string.Join(",", lista.Split(',')
                .Select(item => int.Parse(item.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture)
                    .ToString(CultureInfo.InvariantCulture)));
        }
        #endregion

        /// <summary>
        /// Static. It reads the stored LOGOMARCA bytes through the shared Conexao instance, with
        /// the two numbers written into the SQL text.
        /// </summary>
        public static byte[] LogoMarca(int Empresa, int Revenda)
        {
            string cmdText = $@"select LOGOMARCA
                              from GER_REVENDA
                             where EMPRESA = {Empresa}
                               and REVENDA = {Revenda}";

            return Conexao.GetInstance().GetScalar<byte[]>(cmdText);
        }

        /// <summary>
        /// Any non-null, non-empty ID_NO_ICARROS means true, so even a whitespace-only value counts
        /// as present.
        /// </summary>
        public bool integralCarros(int empresa, int revenda)
        {
            string CmdText = $"select ID_NO_ICARROS from GER_REVENDA where EMPRESA = :empresa and REVENDA = :revenda";
            var ret = base.DbContext.ExecuteScalar<string>(CmdText, new { empresa, revenda });

            if (!string.IsNullOrEmpty(ret))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the whole GER_REVENDA row as column-name/value pairs. Passing the caller's open
        /// transaction lets the read run inside it.
        /// </summary>
        public IDictionary<string, object> DictionaryGerRevenda(int empresa, int revenda, IDbTransaction transaction = null)
        {
            string CmdText = $"select * from GER_REVENDA where EMPRESA = :empresa and REVENDA = :revenda";
            return DbContext.ToDictionary(CmdText, new { empresa, revenda }, transaction);
        }

        /// <summary>
        /// Obtém informações da revenda para a geração do CodTributacao do Movimento Bases para Notas Fiscais de Serviço e Triangular.
        /// Esta consulta não utiliza o framework, pois o Framework não consegue pegar parâmetros na raiz do assembly.
        /// Dessa forma fica a cargo do programador saber qual SGBD está realizando o procedimento e alterar a query de acordo com o mesmo.
        /// Caso a revenda não exista o método retorna NULL.
        /// </summary>
        public static ParametrosRevendaParaCalculoCodigoTributacaoModel GetParametrosParaCalculoCodigoTributacao(int empresa, int revenda)
        {
            // The column aliases name the model properties that Obter fills from each column.
            string cmdText = $@"SELECT UF Uf, USAR_PER_ACRESCIMO_PARTILHA UsarAcrescimoPartilha, CODFISCAL_OPERACAO CodigoFiscalOperacao, CODFISCAL_OPERACAO_ENTRADAS CodigoFiscalOperacaoEntradas, 
                         ICMS_INTERESTADUAL IcmsInterestadual FROM GER_REVENDA WHERE EMPRESA = {empresa} AND REVENDA = {revenda} ";

            return Conexao.GetInstance().Obter<ParametrosRevendaParaCalculoCodigoTributacaoModel>(cmdText, true);
        }

        public static bool HomologadoTEF(int empresa, int revenda)
        {
            // COALESCE turns a null HOMOLOG_TEF into 'N', so only a stored 'S' is true.
            string cmdText = $"select coalesce(HOMOLOG_TEF,'N') from GER_REVENDA where EMPRESA = {empresa} and REVENDA = {revenda}";
            return Conexao.GetInstance().GetScalar<char>(cmdText, typeof(char)) == 'S';
        }

        public static GerRevendaModel BuscaDadosRevenda(int empresa, int revenda)
        {
            // Fills only the three GerRevendaModel properties named by the aliases. Any other
            // property keeps its default.
            string cmdText = $@"select REVENDA_INTEGRACAO_CONTABIL RevendaIntegracaoContabil, BLOQ_VENDA_PRAZO BloqueioVendaAPrazo, PCC_REGIME_CAIXA PCCRegimeCaixa from GER_REVENDA
                         where EMPRESA = {empresa} and REVENDA = {revenda}";

            return Conexao.GetInstance().Obter<GerRevendaModel>(cmdText);
        }

        public static char BuscaIPIVenda(int empresa, int revenda)
        {
            string cmdText =
                $@"select IPI_VENDA
                              from GER_REVENDA
                             where EMPRESA = {empresa}
                               and REVENDA = {revenda}";

            // A null IPI_VENDA or a missing row gives 'N' through GetValueOrDefault.
            return Conexao.GetInstance().GetScalar<char?>(cmdText, typeof(char)).GetValueOrDefault('N');
        }

        public static EmpresaRevendaDestinoModel BuscaEmpresaRevendaDestino(int cliente, int? empresa = null)
        {
            // When empresa is null, filtro is null and interpolates as nothing, leaving only the
            // CLIENTE condition. For example, cliente 10 with empresa 2 gives "WHERE CLIENTE = 10
            // AND EMPRESA = 2". Without empresa, several dealerships can share that client, and
            // Obter returns a single model.
            var filtro = empresa != null ? $" AND EMPRESA = {empresa}" : null;

            return Conexao.GetInstance().Obter<EmpresaRevendaDestinoModel>($"Select EMPRESA as Empresa, REVENDA as Revenda FROM GER_REVENDA WHERE CLIENTE = {cliente}{filtro}");
        }

        public static GerRevendaAuxiliarModel RetornaDadosPecas(int empresa, int revenda)
        {
            // Reads tax, rounding and advance-payment settings for a dealership in one query. Each
            // alias names the GerRevendaAuxiliarModel property its column is read into.
            string cmdText = $@"select ICMS_INTERESTADUAL IcmsInterestadual, 
                                DEVOLVE_COM_ADJUDICACAO DevolveComAdjudicacao, 
                                CLIENTE Cliente, 
                                PCT_PIS_ST PctPisST, 
                                PCT_COFINS_ST PctCofinsST, 
                                PCT_CSLL PctCsll, 
                                UF UF, 
                                VAL_MINIMO_RETER_IRRF ValorMinimoReterIrrf,
                                UTILIZA_SUFRAMA_NORDESTE UtilizaSuframaNordeste, 
                                EXIGE_REFER_CST_PIS_COFINS ExigeReferCstPisCofins, 
                                BLOQ_CLIENTE_OUTROS BloqueiaClienteOutros, 
                                TRIBUTA_PCC_VALOR_VENDA TributaPCCValorVenda, 
                                PCC_EMNOME_CLIENTE PCCEmNomeCliente, 
                                USAR_4DECIMAIS_PECAS UsarQuatroDecimaisPecas, 
                                PCT_PIS PctPis, 
                                PCT_COFINS PctCofins, 
                                USAR_PER_ACRESCIMO_PARTILHA UsarPerAcrescimoPartilha, 
                                COMO_CALCULAR_ICMS_COMO_DESC ComoCalcularICMSComoDesconto, 
                                RETER_PISCOFINS_ST_MONO_OP ReterPisCofinsSTMonoOP, 
                                ICMSDESONERADO_NOVAFORMULA IcmsDesoneradoNotaFormula, 
                                BASE_PCC_TPROD_ICMSST BasePccTProdIcmsST, 
                                CONDICAO_ADIANTAMENTO_PAYHUB CondicaoAdiantamentoPayhub, 
                                ORIGEM_ADIANTAMENTO_PAYHUB OrigemAdiantamentoPayhub, 
                                BANCO_ADIANTAMENTO_PAYHUB BancoAdiantamentoPayhub,
                                USA_PAYHUB UsaPayhub, 
                                NAODESCONTAR_ICMSDESONERADO NaoDescontarIcmsDesonerado,
                                PCT_ISSQN PctISSQN,
                                ARREDONDA_ISSQN ArredondaISSQN
                           from GER_REVENDA 
                          where EMPRESA = {empresa} 
                            and REVENDA = {revenda}";

            return Conexao.GetInstance().Obter<GerRevendaAuxiliarModel>(cmdText);
        }

        #region OBTER INFORMAÇÕES PARA ALTERAÇÃO DA OPERAÇÃO
        /// <summary>
        /// Returns USA_CONVENIO_DESPESAS as stored, with no 'N' default, unlike the boolean flag
        /// readers; the caller must handle whatever string comes back.
        /// </summary>
        public string UsaConvenioDespesas(int Empresa, int Revenda)
        {
            string CmdText = @"Select USA_CONVENIO_DESPESAS
                     from GER_REVENDA
                    where EMPRESA = :Empresa
                      and REVENDA = :Revenda";

            return DbContext.ExecuteScalar<string>(CmdText, new { Empresa, Revenda });
        }

        #endregion

        /// <summary>
        /// Builds the data for recording a QR payment in two queries. The first reads the
        /// dealership's advance origin, bank and payment condition. The second, through
        /// RetornoQRBeltaroBuscaOrigemAdiantamento, reads the origin configured on that condition.
        /// </summary>
        public InfoQRBeltaro BuscaInformacoesRetornoQRBeltaro(int Empresa, int Revenda, int Contato, string pPaymentId)
        {
            InfoQRBeltaro oInfo = new InfoQRBeltaro();

            string CmdText = @"select ORIGEM_ADIANTAMENTO_PAYHUB OrigemAdiantamentoPayHub,
                                  BANCO_ADIANTAMENTO_PAYHUB BancoAdiantamentoPayHub,
                                  CONDICAO_ADIANTAMENTO_PAYHUB CondicaoAdiantamentoPayHub
                             from GER_REVENDA
                            where empresa = :Empresa
                              and Revenda = :Revenda";
            var oInfoPayHub = DbContext.Obter<DadosPayHub>(CmdText, new { Empresa, Revenda });

            oInfo.OrigemCartao = oInfoPayHub.OrigemAdiantamentoPayHub;
            oInfo.Banco = oInfoPayHub.BancoAdiantamentoPayHub;
            // The dealership's advance origin is passed as the fallback. If the condition has no
            // positive ORIGEM, OrigemAdiantamento ends up equal to OrigemCartao.
            oInfo.OrigemAdiantamento = RetornoQRBeltaroBuscaOrigemAdiantamento(Empresa, Revenda, oInfoPayHub.CondicaoAdiantamentoPayHub, oInfo.OrigemCartao);
            // The history text embeds the contact and payment id in brackets; for example, Contato
            // 123 and id "abc" give "...atendimento [123] Payment ID: [abc]".
            oInfo.Historico = $"Recebimento referente ao pagamento via QRBeltaro para o atendimento [{Contato}] " +
                              $"Payment ID: [{pPaymentId}]";
            oInfo.CondicaoAdiantamento = oInfoPayHub.CondicaoAdiantamentoPayHub;


            return oInfo;
        }

        /// <summary>
        /// Looks up the ORIGEM of the payment condition for this company and originating
        /// dealership, matching on REVENDA_ORIGEM rather than REVENDA.
        /// </summary>
        public int RetornoQRBeltaroBuscaOrigemAdiantamento(int Empresa, int Revenda, int CondicaoPayHub, int OrigemAdiantamentoPayHub)
        {
            string CmdText = @"select ORIGEM
                             from FAT_CONDICAO_PAGAMENTO
                            where EMPRESA = :Empresa
                              and REVENDA_ORIGEM = :Revenda
                              and CONDICAO = :CondicaoPayHub";
            int iOrigem = DbContext.ExecuteScalar<int>(CmdText, new { Empresa, Revenda, CondicaoPayHub });

            // For example, ORIGEM 5 returns 5, while ORIGEM 0 or a negative value returns the
            // OrigemAdiantamentoPayHub argument.
            if (iOrigem <= 0) // Caso a condição não possua uma origem definida, utiliza a origem da condição parametrizada.
                return OrigemAdiantamentoPayHub;

            return iOrigem;
        }

        /// <summary>
        /// Only an exact "S" in HOMOLOGACAO is true; a null column or a missing row gives false.
        /// </summary>
        public bool Homologacao(int empresa, int revenda)
        {
            return base.DbContext.ExecuteScalar<string>(@"select HOMOLOGACAO from GER_REVENDA where EMPRESA = :empresa and REVENDA = :revenda", new { empresa, revenda }) == "S";
        }

        /// <summary>
        /// Same exact "S" comparison as Homologacao, applied to USA_PAF_ECF.
        /// </summary>
        public bool UsaPAFECF(int empresa, int revenda)
        {
            return base.DbContext.ExecuteScalar<string>(@"select USA_PAF_ECF from GER_REVENDA where EMPRESA = :empresa and REVENDA = :revenda", new { empresa, revenda }) == "S";
        }

        /// <summary>
        /// Lists only REVENDA and RAZAO_SOCIAL. With no Empresa filter, rows from every company
        /// appear, so dealerships with the same number in different companies are not told apart by
        /// their key.
        /// </summary>
        public SelRegistro SelRegistroEmpresaAusente(SelRegistroFiltroEmpresaAusente pFiltro, bool fMultiplaEscolha = false)
        {
            string cmdText = "";

            if (pFiltro.Empresa != null)
            {
                cmdText = $"SELECT REVENDA, RAZAO_SOCIAL FROM GER_REVENDA where EMPRESA = {pFiltro.Empresa} order by REVENDA";
            }
            else
            {
                cmdText = $"SELECT REVENDA, RAZAO_SOCIAL FROM GER_REVENDA  order by REVENDA";
            }

            SelRegistro oSelecionar = new SelRegistro();
            oSelecionar.fChaveTipoString = false;
            oSelecionar.fCampoChave = "Cód.;Descrição";
            oSelecionar.fSeparadorCampo = ".";
            oSelecionar.fSeparadorRegistro = ",";
            oSelecionar.fCommandText = cmdText;
            oSelecionar.Colunas = new String[] { "Cód.", "Descrição" };
            oSelecionar.fIndice = 0;
            oSelecionar.fMultiplaEscolha = fMultiplaEscolha;
            oSelecionar.fSelecionados = pFiltro.Selecionados;
            oSelecionar.execute();

            return oSelecionar;
        }

        /// <summary>
        /// Gathers identification and contact data for a budget printout. NomeEmpresa comes from
        /// the RAZAO_SOCIAL of revenda 1 in the same company. The left join keeps the dealership
        /// row even without a FAT_CLIENTE match, which leaves the phone, fax and e-mail fields
        /// null. COALESCE gives the three fiscal flags an 'N' default.
        /// </summary>
        public DadosIdentificacaoRevendaParaOrcamento DadosIdentificacaoRevendaParaOrcamento(IdentificadorBaseAtendimentoModel identificador)
        {
            string CmdText = @" select  coalesce(GR.RAZAO_SOCIAL, '') as NomeRevenda,
                                   (select coalesce(GR1.RAZAO_SOCIAL, '') from GER_REVENDA GR1 where GR1.EMPRESA = GR.EMPRESA AND GR1.REVENDA = 1) as NomeEmpresa,
                                    GR.RAZAO_SOCIAL as RazaoSocial,
                                    GR.NOME_FANTASIA as NomeFantasia,
                                    GR.ENDERECO as Endereco,
                                    GR.BAIRRO as Bairro,
                                    GR.COMPLEMENTO as Complemento,
                                    GR.NRO_ENDERECO as Numero,
                                    GR.UF as Uf,
                                    GR.CIDADE as Cidade,
                                    GR.CEP as Cep,
                                    GR.CNPJ as Cnpj,
                                    GR.INSC_ESTADUAL as InscricaoEstadual,
                                    GR.INSC_MUNICIPAL as InscricaoMunicipal,
                                    FC.DDD_TELEFONE as DddTelefone,
                                    FC.TELEFONE as Telefone,
                                    FC.CEP_ENTREGA as CepEntrega,
                                    FC.E_MAIL_TRABALHO as Email,
                                    FC.DDD_FAX as DddFax,
                                    FC.FAX as Fax,
                                    COALESCE(GR.USA_PAF_ECF, 'N') as UsaPafEcf,
                                    COALESCE(GR.HOMOLOGACAO, 'N') as Homologacao,
                                    COALESCE(GR.USA_NFCE, 'N') as UsaNfce,
                                    GR.SISTEMA_SAT as SistemaSat,
                                    GR.LogoMarca
                               from GER_REVENDA GR
                               left outer join FAT_CLIENTE FC on FC.CLIENTE = GR.CLIENTE
                              where GR.EMPRESA = :Empresa
                                and GR.REVENDA = :Revenda ";

            // The identificador model itself is the parameter object, so :Empresa and :Revenda are
            // bound from its members with those names.
            return DbContext.Obter<DadosIdentificacaoRevendaParaOrcamento>(CmdText, identificador);
        }


        public ParceriasParametrosModel BuscarParametrosParceiros(int empresa, int revenda)
        {
            // The inner join means nothing comes back unless the dealership also has an
            // OFI_PARAMETRO row. FormaContato is the only field taken from that table.
            string sql = @" select GR.EMPRESA as Empresa, 
                                   GR.REVENDA as Revenda, 
                                   GR.USUARIO_FLYCHAT as Usuario, 
                                   GR.DEPARTAMENTO_FLYCHAT as Departamento,                                    
                                   GR.ORIGEM_TRAFEGO_FLYCHAT as OrigemTrafego, 
                                   GR.TIPO_CONTATO_FLYCHAT TipoContato, 
                                   GR.SUB_TIPO_CONTATO_FLYCHAT as SubTipoContato,
                                   GR.MOTIVO_FLYCHAT as Motivo,
                                   OP.FORMA_CONTATO as FormaContato
                              from GER_REVENDA GR
                        inner join OFI_PARAMETRO OP on (GR.EMPRESA = OP.EMPRESA AND GR.REVENDA = OP.REVENDA)
                             where GR.EMPRESA = :Empresa 
                               and GR.REVENDA = :Revenda ";

            return DbContext.Obter<ParceriasParametrosModel>(sql, new { Empresa = empresa, Revenda = revenda });
        }

        public ParametrosAjusteInventarioModel ObtemParametrosAjusteInventario(int empresa, int revenda)
        {
            // Reads the settings used by inventory adjustments from GER_REVENDA alone, with each
            // alias naming its model property.
            string sql = @" select GR.TEMPO_NOTA TempoNota, 
                                   GR.MARGEM_LUCRO MargemLucro, 
                                   GR.ESTPECAS_ST EstPecasST, 
                                   GR.PCT_PIS  PctPis,                                    
                                   GR.PCT_COFINS PctCofins,
                                   GR.IMPRIME_NF_AJUSTE_INV ImprimeNFAjusteInv,
                                   GR.IMPRIME_NFAJUSTE_SAIDA ImprimeNFAjusteSaida,
                                   GR.USA_NFE UsaNfe, 
                                   GR.UF UF 
                              from GER_REVENDA GR
                             where GR.EMPRESA = :Empresa 
                               and GR.REVENDA = :Revenda ";

            return DbContext.Obter<ParametrosAjusteInventarioModel>(sql, new { Empresa = empresa, Revenda = revenda });
        }

        public int? RevendaIntegracaoContabil(int Empresa, int Revenda, IDbTransaction transaction = null)
        {
            // The result is nullable, so the caller sees no value when the column is empty. The
            // optional transaction lets the read run inside the caller's unit of work.
            var CmdText = @"SELECT REVENDA_INTEGRACAO_CONTABIL FROM GER_REVENDA WHERE EMPRESA = :Empresa and REVENDA = :Revenda ";
            return DbContext.ExecuteScalar<int?>(CmdText, new { Empresa, Revenda }, transaction);
        }

        public bool ControlaMultiEmissoes(int empresa, int revenda)
        {
            string sql = @" select 
                                CONTROLA_MULTI_EMISSOES
                              from GER_REVENDA GR
                             where GR.EMPRESA = :Empresa 
                               and GR.REVENDA = :Revenda ";

            // Only an exact "S" in CONTROLA_MULTI_EMISSOES is true.
            return DbContext.ExecuteScalar<string>(sql, new { Empresa = empresa, Revenda = revenda }) == "S";
        }

        /// <summary>Tells whether the revenda uses VEP (GER_REVENDA.UTILIZA_VEP = 'S').</summary>
        public bool UtilizaVEP(int empresa, int revenda)
        {
            var sql = "Select UTILIZA_VEP from GER_REVENDA where EMPRESA = :empresa and REVENDA = :revenda";
            // A null column or a missing row becomes 'N' through GetValueOrDefault, so it reads as
            // false.
            return DbContext.ObterScalar<char?>(sql, new { empresa, revenda }).GetValueOrDefault('N') == 'S';
        }

        /// <summary>
        /// Unlike DadosIdentificacaoRevendaParaOrcamento, this uses an inner join to FAT_CLIENTE,
        /// so a dealership without a matching client row returns no data. The e-mail here is
        /// E_MAIL_CASA, with the work e-mail in a separate field.
        /// </summary>
        public DadosEnderecoRevendaModel ObterDadosEndereco(int empresa, int revenda)
        {
            var Sql =
            @"
                        select
	                    gr.NOME_FANTASIA as Concessionaria,
                        gr.CNPJ,
                        gr.INSC_ESTADUAL as InscricaoEstadual,
	                    gr.ENDERECO as Endereco,
                        gr.NRO_ENDERECO as NroEndereco,
	                    gr.BAIRRO as Bairro,
	                    gr.CIDADE as Cidade,
                        gr.UF as UF,
	                    gr.CEP as Cep,
	                    gr.COMPLEMENTO as Complemento,
	                    fc.E_MAIL_CASA as Email,
	                    fc.DDD_TELEFONE as DDDTelefone,
	                    fc.TELEFONE as Telefone,
	                    fc.DDD_FAX as DDDFax,
	                    fc.FAX as Fax,
                        fc.E_MAIL_TRABALHO as EmailTrabalho,
                        coalesce(gr.RAZAO_SOCIAL, '') as RazaoSocial,
                        gr.INSC_MUNICIPAL as InscricaoMunicipal
	                    from GER_REVENDA gr 
	                    inner join FAT_CLIENTE fc on fc.CLIENTE = gr.CLIENTE
                       ";

            // The WHERE clause is appended after the join, with both numbers written into the SQL
            // text.
            Sql += $" where gr.EMPRESA = {empresa} and gr.REVENDA = {revenda} ";

            return Conexao.GetInstance().Obter<DadosEnderecoRevendaModel>(Sql);
        }

        public SelRegistro SelRegistroRevendaFAA(SelRegistroRevendaFAARequest pFiltro)
        {
            string CmdText;
            FuncoesGerais oFunc = new FuncoesGerais();
            // When BuscaGrupo returns 0 for the user, every dealership is listed, ordered by
            // company and dealership. Any other value limits the list to pairs that have
            // GER_USUARIO_MENU entries for that user, ordered by REVENDA only.
            if ((oFunc.BuscaGrupo(pFiltro.Usuario, null)) == 0)
            {
                CmdText = @"SELECT EMPRESA, REVENDA, NOME_FANTASIA
                                from GER_REVENDA
                                   order by EMPRESA, Revenda";
            }
            else
            {
                CmdText = $@"SELECT GR.EMPRESA, GR.REVENDA, GR.NOME_FANTASIA
                        from GER_REVENDA GR
                        where GR.REVENDA in (SELECT distinct GUM.REVENDA
                                                from GER_USUARIO_MENU GUM
                                                where GUM.USUARIO = {pFiltro.Usuario}
                                                and GUM.EMPRESA = GR.EMPRESA
                                                and GUM.REVENDA = GR.REVENDA)
                        order by GR.REVENDA";
            }

            SelRegistro oSelecionar = new SelRegistro();
            oSelecionar.fChaveTipoString = false;
            oSelecionar.fCampoChave = "Empresa;Revenda";
            oSelecionar.fSeparadorCampo = ".";
            oSelecionar.fSeparadorRegistro = ",";
            oSelecionar.fCommandText = CmdText;
            oSelecionar.Colunas = new String[] { "Empresa", "Revenda", "Razão Social" };
            oSelecionar.fIndice = 0;
            // Multiple choice is always on here, whatever the request holds.
            oSelecionar.fMultiplaEscolha = true;
            oSelecionar.fSelecionados = pFiltro.Selecionados;
            oSelecionar.execute();

            return oSelecionar;
        }

        public long? ClienteRevenda(int empresa, int revenda, IDbTransaction transaction = null)
        {
            string sql = "SELECT CLIENTE FROM GER_REVENDA WHERE EMPRESA = :empresa AND REVENDA = :revenda";
            // Returns the dealership's CLIENTE as a nullable long. The optional transaction lets
            // the read run inside the caller's transaction.
            return DbContext.ExecuteScalar<long?>(sql, new { empresa, revenda }, transaction);
        }

        public char ObtemIntegracaoWMS(int empresa, int revenda)
        {
            string sql = $"SELECT USAR_INTEGRACAO_WMS FROM GER_REVENDA WHERE EMPRESA = :empresa and REVENDA = :revenda ";
            // Returns the USAR_INTEGRACAO_WMS character as stored, without mapping it to a
            // boolean.
            return DbContext.ObterScalar<char>(sql, new { empresa, revenda });
        }

        public SelRegistro SelRegistroEmpresa(GerRevendaModulo filtro)
        {
            // Only filtro.Selecionados is used from the module passed in. The list holds the
            // distinct EMPRESA values, with single choice.
            var objSel = new SelRegistro
            {
                fCampoChave = "Empresa",
                fCampoDescricao = string.Empty,
                Colunas = new[] { "Empresa" },
                fCommandText = "SELECT DISTINCT EMPRESA FROM GER_REVENDA",
                fChaveTipoString = false,
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = filtro.Selecionados
            };
            objSel.execute();

            return objSel;
        }

        /// <summary>
        /// Buscar se a Revenda vende outra marca.
        /// </summary>
        /// <param name="empresa">Empresa informado no login.</param>
        /// <param name="revenda">Revenda informado no login.</param>
        public char RevendaVendeOutraMarca(int empresa, int revenda)
        {
            // Returns the raw REVENDA_VENDE_OUTRA_MARCA character, leaving the caller to interpret
            // its value.
            string sql =
                @"SELECT
                           REVENDA_VENDE_OUTRA_MARCA
                         FROM
                           GER_REVENDA
                         WHERE
                           EMPRESA = :empresa
                           AND REVENDA = :revenda";

            return DbContext.ObterScalar<char>(sql, new { empresa, revenda });
        }
    }
}
