/*
 * Handles screen events and data access for the invoice header table FAT_MOVIMENTO_CAPA, as one
 * part of the partial FatMovimentoCapaModulo class. The data methods run parameterized SQL through
 * the shared DbContext, binding named parameters from a model or an anonymous object, and some
 * accept an optional transaction so they can join a caller's unit of work. The event methods take
 * a request holding field values, decide which fields are enabled and which values are
 * recalculated, and return a result object, often after consulting GerRevendaModulo,
 * GerEstadoModulo or FatVendedorModulo. For freight ICMS, ValFretePfExit loads MVA and rate and
 * then calls PctAliqicmsIcmsretPfExit, which computes the base and the retained value. Validation
 * failures surface as BeltaroException with status codes 412 or 208.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using MelveLin.DTO.Interfaces.Faturamento;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http.Features;

namespace MelveLin.Faturamento.Modulo
{
    public partial class FatMovimentoCapaModulo : BaseModulo, IFatMovimentoCapaModulo
    {
        /// <summary>
        /// Deletes one header row identified by its six-part key and then writes a change-log
        /// entry; the delete runs on the optional transaction, but the log call does not receive
        /// it.
        /// </summary>
        public void ExcluiRegistroFatMovimentoCapa(int Empresa, int Revenda, long NumeroNotaFiscal, string SerieNotaFiscal, string TipoTransacao,
            int Contador, IDbTransaction transaction = null)
        {
            var query = @"DELETE FROM FAT_MOVIMENTO_CAPA WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
					AND SERIE_NOTA_FISCAL = :SerieNotaFiscal
					AND TIPO_TRANSACAO = :TipoTransacao
					AND CONTADOR = :Contador";

            // The model is built only to supply the named parameters and the log payload, so its
            // other properties keep their defaults.
            var fatMovimentoCapaModel = new FatMovimentoCapaModel {
                Empresa = Empresa, 
                Revenda = Revenda,
                NumeroNotaFiscal = NumeroNotaFiscal,
                SerieNotaFiscal = SerieNotaFiscal,
                TipoTransacao = TipoTransacao,
                Contador = Contador
            };

            DbContext.Execute(query, fatMovimentoCapaModel, transaction);

            var funcoesGerais = new FuncoesGerais();

            // The log key joins the six key parts with hyphens: empresa 1, revenda 2, nota 500,
            // série "1", transação "E1" and contador 3 give "1-2-500-1-E1-3". The operation code
            // is "E", and the same model is passed as both model arguments.
            funcoesGerais.GravaLogAlteracao(Empresa, 1, "E", "FAT_MOVIMENTO_CAPA", $"{Empresa}-{Revenda}-{NumeroNotaFiscal}-{SerieNotaFiscal}-{TipoTransacao}-{Contador}", fatMovimentoCapaModel, fatMovimentoCapaModel);
        }

        /// <summary>
        /// Returns a new list on every call with eight modality codes; each Descricao begins with
        /// its Codigo, so a caller can display the description and store the single-letter code.
        /// </summary>
        public List<TipoGenericoModel> ListaTipoModalidade()
        {
            return new List<TipoGenericoModel> {
                new TipoGenericoModel {
                    Codigo = "A",
                    Descricao = "A-Atacado",
                },
                new TipoGenericoModel {
                    Codigo = "V",
                    Descricao = "V-Varejo",
                },
                new TipoGenericoModel {
                    Codigo = "G",
                    Descricao = "G-Garantia",
                },
                new TipoGenericoModel {
                    Codigo = "I",
                    Descricao = "I-OS Interna",
                },
                new TipoGenericoModel {
                    Codigo = "D",
                    Descricao = "D-Despesa",
                },
                new TipoGenericoModel {
                    Codigo = "R",
                    Descricao = "R-Recebimento Garantia",
                },
                new TipoGenericoModel {
                    Codigo = "S",
                    Descricao = "S-Garantia Fornecedor",
                },
                new TipoGenericoModel {
                    Codigo = "L",
                    Descricao = "L-Descrição Livre",
                },
            };
        }

        /// <summary>
        /// Ten exemption reasons keyed by string codes. There is no code "2", so lookups must not
        /// assume a contiguous range, and "10" and "11" sort before "3" if ordered as strings.
        /// </summary>
        public List<TipoGenericoModel> ListaMotivoDesoneracao() 
        {
            return new List<TipoGenericoModel> 
            {
                new TipoGenericoModel {Codigo = "1", Descricao="1=Táxi;"},
                new TipoGenericoModel {Codigo = "3", Descricao="3=Produtor Agropecuário;"},
                new TipoGenericoModel {Codigo = "4", Descricao="4=Frotista/Locadora;"},
                new TipoGenericoModel {Codigo = "5", Descricao="5=Diplomático/Consular;"},
                new TipoGenericoModel {Codigo = "6", Descricao="6=Utilitários e Motocicletas da Amazônia Ocidental e Áreas de Livre Comércio (Resolução 714/88 e 790/94 - CONTRAN e suas alterações;"},
                new TipoGenericoModel {Codigo = "7", Descricao="7=SUFRAMA;"},
                new TipoGenericoModel {Codigo = "8", Descricao="8=Venda a Órgão Público;"},
                new TipoGenericoModel {Codigo = "9", Descricao="9=Outros. (NT 2011/004);"},
                new TipoGenericoModel {Codigo = "10", Descricao="10=Deficiente Condutor (Convênio ICMS 38/12);"},
                new TipoGenericoModel {Codigo = "11", Descricao="11=Deficiente Não Condutor (Convênio ICMS 38/12);"},
            };
        }

        public void ValidaDiasNotaRetroativa(int empresa, int revenda, DateTime dataDocumento, DateTime dataEntrada, char modalidade)
        {
            // Modality 'T' adds a stricter rule: the document and entry dates must match exactly,
            // including any time part, because DateTime equality compares ticks.
            if (modalidade == 'T')
                if (dataDocumento != dataEntrada)
                    throw new BeltaroException("Para nota retroativa, a data do documento tem que ser igual a data de entrada.", null, 412);

            // A null setting becomes 0, which rejects any entry date earlier than today.
            var diasChecar = new GerRevendaModulo().RetornaDiasUtilizarNfretroativa(empresa, revenda) ?? 0;

            // The difference between OLE Automation dates is a day count that keeps fractions. An
            // entry at midnight three days ago gives 3.0, while an entry at 18:00 three days ago
            // gives 2.25. A future entry date gives a negative value and always passes.
            var diasNotaRetroativa = DateTime.Now.Date.ToOADate() - dataEntrada.ToOADate();

            // With 2 allowed days, an entry 3.0 days back fails because 3 > 2 and raises a 412;
            // exactly 2.0 passes, since the test is strictly greater than.
            if (diasNotaRetroativa > diasChecar)
                throw new BeltaroException(string.Format("Dias de retroatividade [{0}] é superior a [{1}] dias informado no cadastro de Empresas e Revendas, aba Parâmetros > NF.Eletrônica > NF-e.", diasNotaRetroativa, diasChecar), null, 412);
        }

        /// <summary>
        /// Works in two passes: a call without an answer raises a confirmation dialog, and the
        /// client repeats the request with the answer in PerguntaEmitirNotaFiscal.
        /// </summary>
        public PreparaInserirNotaEntradaModel PreparaInserirNotaEntrada(PreparaInserirNotaEntradaRequest request, IOfiAtendimentoModulo moduloOfiAtendimento)
        {
            var result = new PreparaInserirNotaEntradaModel();
            if (String.IsNullOrEmpty(request.PerguntaEmitirNotaFiscal))
            {
                var dialogo = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Emitir (Imprimir) Nota Fiscal?");

                // Status 208 with the yes/no dialog stops processing here, so nothing in result is
                // returned on this pass.
                throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", dialogo);
            }
            // Only "S" counts as yes; any other non-empty value takes the manual-entry branch.
            if (request.PerguntaEmitirNotaFiscal == "S")
            {
                var mensagem = "";
                // Contact 0 means the helper only checks that the user is a vendor and never
                // updates an attendance. ImprimeNota is true only for vendors, and any vendor
                // error text ends up in the toast.
                result.ImprimeNota = AlteraInsereVendedorContato(request.Empresa, request.Revenda, request.Usuario, 0, ref mensagem, moduloOfiAtendimento);
                result.CampoSerieNotaFiscalEnabled = false;
                result.CampoNrNotaFiscalEnabled = false;
                result.ToastAlertaMensagem = mensagem;
                result.BtnConfirmaOperacaoNfeEnabled = false;
            }
            else
            {
                // Without printing, the user types the series and number, and the confirm button
                // depends on the user holding permission function 427.
                result.CampoSerieNotaFiscalEnabled = true;
                result.CampoNrNotaFiscalEnabled = true;
                result.BtnConfirmaOperacaoNfeEnabled = new FuncoesGerais().PermissaoFuncao(request.Usuario, 427);
            }
            return result;
        }

        /// <summary>
        /// Looks up the vendor linked to the user and returns true when one exists. Otherwise it
        /// appends error 2031 to mensagem and returns false; because of +=, messages accumulate
        /// across calls that share the same string.
        /// </summary>
        public bool AlteraInsereVendedorContato(int empresa, int revenda, int usuario, long? contato, ref string mensagem, IOfiAtendimentoModulo moduloOfiAtendimento)
        {
            var vendedor = new FatVendedorModulo().ObterVendedorPorUsuario(empresa, revenda, usuario);
            if (vendedor.HasValue)
            {
                // A null or non-positive contact skips the attendance update but still returns
                // true.
                if ((contato ?? 0) > 0)
                    moduloOfiAtendimento.AtualizaVendedorAtendimento(empresa, revenda, contato.Value, vendedor.Value);
                return true;
            }
            mensagem += string.Format("[Erro 2031] Usuário [{0}] não está cadastrado como Vendedor na empresa [{1}] e revenda [{2}]. O cadastro deve ser feito em Faturamento > Cadastros > Vendedores > Cadastro Vendedores.", usuario, empresa, revenda);
            return false;
        }

        /// <summary>
        /// Returns true only when a closed header (STATUS 'F') exists for the operation and note
        /// number; series and transaction type are not part of the filter.
        /// </summary>
        public bool ExisteFatMovimentoCapaFechada(int empresa, int revenda, long operacao, long numeroNotaFiscal)
        {
            const string query = @"SELECT NUMERO_NOTA_FISCAL FROM FAT_MOVIMENTO_CAPA 
               WHERE  EMPRESA = :empresa
                AND   REVENDA = :revenda
                AND   OPERACAO = :operacao
                AND   NUMERO_NOTA_FISCAL = :numeroNotaFiscal
                AND   STATUS = 'F' ";
            
            var resultado = DbContext.ExecuteScalar<long?>(query, new {empresa, revenda, operacao, numeroNotaFiscal});

            // No row yields null, which GetValueOrDefault turns into 0 and so false; a stored note
            // number of 0 also yields false.
            return resultado.GetValueOrDefault() > 0;
        }

        /// <summary>
        /// Reads the tax and total columns of one header by its six-part key, aliasing each column
        /// to a ConsultaFechamentoModel property. The transaction lets it see rows written earlier
        /// in the same unit of work.
        /// </summary>
        public ConsultaFechamentoModel ConsultaMovimentoCapaFechamento(FatMovimentoCapaBaseModel parametros, IDbTransaction transaction = null)
        {
            const string query = @"select 
	                        VAL_BASE_ICMS ValBaseIcms,
	                        BASE_ICMS_FSEE BaseIcmsFsee,
	                        VAL_ICMS ValIcms,
	                        VAL_ICM_FRETE_SEGURO ValIcmFreteSeguro,
	                        VAL_BASE_ICM_RETIDO ValBaseIcmRetido,
	                        VAL_ICMS_RETIDO ValIcmsRetido,
	                        VAL_OUTROS_ICMS ValOutrosIcms,
	                        VAL_ISENTO ValIsento,
	                        TOT_IPI TotIpi,
	                        VAL_PIS_SUBST_TRIBUTARIA ValPisSubstTributaria,
	                        VAL_COFINS_SUBST_TRIBUTA ValCofinsSubstTributa,
	                        TOT_NOTA_FISCAL TotNotaFiscal,
	                        VAL_FRETE ValFrete,
	                        VAL_SEGURO ValSeguro,
	                        VAL_EMBALAGEM ValEmbalagem,
	                        VAL_ENCARGOS_FINANCEIROS ValEncargosFinanceiros,
	                        TOT_MERCADORIA TotMercadoria,
	                        VALDESCONTO ValDesconto,
	                        VAL_FCP_ST ValFcpSt,
	                        NUMERO_NOTA_FISCAL NumeroNotaFiscal,
	                        SERIE_NOTA_FISCAL SerieNotaFiscal,
	                        TIPO_TRANSACAO TipoTransacao,
	                        CONTADOR Contador,
                            TIPO_INDUSTRIALIZACAO TipoIndustrializacao
                        FROM FAT_MOVIMENTO_CAPA
                         Where EMPRESA = :Empresa
                                                        and REVENDA = :Revenda
                                                        and NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                                                        and SERIE_NOTA_FISCAL = :SerieNotaFiscal
                                                        and TIPO_TRANSACAO = :TipoTransacao
                                                        and CONTADOR = :Contador ";

            return DbContext.Obter<ConsultaFechamentoModel>(query, parametros, transaction);
        }

        public void AtualizaContatoMovimentoCapa(int empresa, int revenda, long numeroNotaFiscal, string serieNotaFiscal, string tipoTransacao, int contador, long contato)
        {
            // Sets only CONTATO on the matching header and runs outside any transaction; a key
            // that matches no row changes nothing and raises nothing.
            const string query = @"Update FAT_MOVIMENTO_CAPA set CONTATO = :contato
                   WHERE EMPRESA = :empresa              
                     AND REVENDA = :revenda               
                     AND NUMERO_NOTA_FISCAL = :numeroNotaFiscal     
                     AND SERIE_NOTA_FISCAL = :serieNotaFiscal  
                     AND TIPO_TRANSACAO = :tipoTransacao          
                     AND CONTADOR = :contador";

            DbContext.Execute(query, new { empresa, revenda, numeroNotaFiscal, serieNotaFiscal, tipoTransacao, contador, contato});
        }

        /// <summary>
        /// Mutates and returns the same request object, so the caller gets its own fields back
        /// adjusted.
        /// </summary>
        public RegimeEspecialSTExitResult RegimeEspecialSTExit(RegimeEspecialSTExitRequest request)
        {
            // Under the special ST regime, both sum flags become 'N' and the retained ICMS is
            // copied to DescontoIcmsRetido.
            if(request.RegimeEspecialSt == 'S')
            {
                request.SomaIcmsRetido = 'N';
                request.SomaIcmretCusto = 'N';
                request.DescontoIcmsRetido = request.ValIcmsRetido;

                // With discount 100, retained 30 and CalcImpostosFabrica 'N', the discount becomes
                // 70. With CalcImpostosFabrica 'S', or a discount of 30 or less, the discount
                // becomes 0.
                if(request.Valdesconto > request.ValIcmsRetido && request.CalcImpostosFabrica == 'N')
                {
                    request.Valdesconto = request.Valdesconto - request.ValIcmsRetido;
                }
                else
                {
                    request.Valdesconto = 0;
                }
            }

            return request;
        }

        public VisualizaArquivoDanfeModel VisualizarArquivoDanfe(VisualizaArquivoDanfeRequest request)
        {
            // Passes only empresa, revenda and the file name from the request to FuncoesGerais.
            return new FuncoesGerais().VisualizaArquivoDanfe(request.Empresa, request.Revenda, request.NomeArquivoDanfe);
        }

        public AjusteEstornoClickResult AjusteEstornoClick(AjusteEstornoClickRequest request)
        {
            var result = new AjusteEstornoClickResult();

            // Only 'S' opens the referenced-note tab, and it requires a transaction type to be
            // chosen first; otherwise it raises a 412.
            if (request.NfAjusteEstorno == 'S')
            {
                if (String.IsNullOrEmpty(request.TipoTransacao))
                    throw new BeltaroException(@"Para uma transação ser exibida nesta tela é necessário que em seu cadastro em: [Faturamento - Cadastros - Tipos de Transação]. \r\n
           Esteja com o [Tipo = Entrada] e [Subtipo = Normal] e [Utilização = Peças]. \r\n
           \r\n
           Caso o subtipo seja Devolução, o usuário precisa ter a função 362 em seu cadastro em: [Configuração - Cadastros - Menus/Usuários - Usuários e Permissões].", null, 412);

                // A red prompt asks the user to fill in the referenced note on the tab that is now
                // visible.
                result.LogNfComplementarText = "Informe os dados da nota fiscal referenciada.";
                result.LogNfComplementarColor = "red";
                result.AbaNfComplementar = true;
            }
            else
            {
                result.AbaNfComplementar = false;
            }

            return result;
        }

        public UsaRateiroFreteClickResult UsaRateiroFreteClick(UsaRateiroFreteClickRequest request)
        {
            var result = new UsaRateiroFreteClickResult();

            // The incoming no-apportionment flag is kept when apportionment is checked.
            result.NfSemrateio = request.NfSemrateio;

            if (request.ChkUsaRateioFreteChecked == 'S')
            {
                result.NotaOrdem = 'S';
            }
            else
            {
                // Unchecking forces both flags to 'N', whatever the request held.
                result.NotaOrdem = 'N';
                result.NfSemrateio = 'N';
            }

            return result;
        }

        public DiferencialIcmsClickResult DiferencialICMSClick(DiferencialIcmsClickRequest request)
        {
            var result = new DiferencialIcmsClickResult();

            result.TipoDiferIcmsMgSp = request.TipoDiferIcmsMgSp;

            // The dealer's own UF is looked up once and passed down as the state for the rate
            // lookup.
            var uf = new GerRevendaModulo().ObterUF(request.Empresa, request.Revenda);

            if (request.DiferencialIcms == 'S')
            {
                // Origin 1 selects the imported-product rate and 0 the national path. Because uf
                // comes from the dealer lookup, the national path compares it with a second
                // ObterUF result for the same empresa and revenda.
                if (request.NotaProdutoImportado == 'S')
                    result.AliqIcmsDiferRev = RetornaAliqICMSEstadual(request.Empresa, request.Revenda, uf, 1);
                else
                    result.AliqIcmsDiferRev = RetornaAliqICMSEstadual(request.Empresa, request.Revenda, uf, 0);

                result.TipoDiferIcmsMgSpEnabled = true;
            }
            else
            {
                // Turning the differential off zeroes the rate, resets the type to 'N' and
                // disables the field.
                result.AliqIcmsDiferRev = 0m;
                result.TipoDiferIcmsMgSp = 'N';
                result.TipoDiferIcmsMgSpEnabled = false;
            }

            return result;
        }

        /// <summary>
        /// Returns 0 when the state is not found. For origin 0, the dealer's own UF gives
        /// PctICMSEstadual, and another UF gives PctICMSItemNacional if set, else PctICMSEstadual.
        /// Any non-zero origin gives PctICMSItemImportada if set, else PctICMSEstadual. A null
        /// chosen rate also yields 0.
        /// </summary>
        public decimal RetornaAliqICMSEstadual(int empresa, int revenda, string uf, int origem)
        {
            decimal result = 0m;

            var estado = new GerEstadoModulo().RetornaEstadoUF(uf);

            if (estado != null)
            {
                if (origem == 0)
                {
                    // Definindo alíquota caso seja a mesma UF da Entrada da Nota  ====================================================================================
                    if (new GerRevendaModulo().ObterUF(empresa, revenda) == uf)
                        result = estado.PctICMSEstadual ?? 0m;
                    else if (estado.PctICMSItemNacional.HasValue)
                        result = estado.PctICMSItemNacional ?? 0m;
                    else
                        result = estado.PctICMSEstadual ?? 0m;
                }
                else
                {
                    // Definindo alíquota caso a nota seja de Produto Importado.  ====================================================================================== 
                    if (estado.PctICMSItemImportada.HasValue)
                        result = estado.PctICMSItemImportada ?? 0m;
                    else
                        result = estado.PctICMSEstadual ?? 0m;
                }
            }

            return result;
        }

        public PctAliqicmsIcmsretPfExitResult PctAliqicmsIcmsretPfExit(PctAliqicmsIcmsretPfExitRequest request)
        {
            PctAliqicmsIcmsretPfExitResult result = new PctAliqicmsIcmsretPfExitResult();

            // The incoming base and value are copied first, so they survive when the inputs are
            // incomplete.
            result.BaseIcmsRetidoPf = request.BaseIcmsRetidoPf;
            result.ValIcmsRetidoPf = request.ValIcmsRetidoPf;

            // Base is freight × (1 + MVA/100), passed through Trunca(2); freight 200 and MVA 40
            // give 280.00. If any of the three inputs is null, the incoming base is kept.
            if (request.PctAliqicmsIcmsretPf != null && request.PctMvaIcmsretPf != null && request.ValFretePf != null)
                result.BaseIcmsRetidoPf = ((request.ValFretePf ?? 0) * (1 + (decimal)(request.PctMvaIcmsretPf ?? 0) / 100)).Trunca(2);

            if (request.CkbValorICMSFreteFPF == 'S')
            {
                // The retained value uses the base held in result, which is the base just
                // computed when freight, MVA and rate are present. With 'S' the freight ICMS already charged is
                // subtracted; if ValIcmsFretePf is null the whole value becomes null.
                result.ValIcmsRetidoPf = ((result.BaseIcmsRetidoPf ?? 0) * ((request.PctAliqicmsIcmsretPf ?? 0) / 100)).Trunca(2)
                      - request.ValIcmsFretePf;
            }
            else
            {
                // Continuing the example, rate 12 gives 280 × 0.12 = 33.60. A missing base or rate
                // counts as 0, so the value becomes 0.
                result.ValIcmsRetidoPf = ((result.BaseIcmsRetidoPf ?? 0) * ((request.PctAliqicmsIcmsretPf ?? 0) / 100)).Trunca(2);
            }

            return result;
        }

        /// <summary>
        /// Runs when freight changes; with no freight, the result simply echoes the request's MVA,
        /// rate, base and value.
        /// </summary>
        public ValFretePfExitResult ValFretePfExit(ValFretePfExitRequest request)
        {
            var result = new ValFretePfExitResult();
            result.PctMvaIcmsretPf = request.PctMvaIcmsretPf;
            result.PctAliqicmsIcmsretPf = request.PctAliqicmsIcmsretPf;
            result.BaseIcmsRetidoPf = request.BaseIcmsRetidoPf;
            result.ValIcmsRetidoPf = request.ValIcmsRetidoPf;

            if (request.ValFretePf != null)
            {
                // MVA and rate come from the dealer's note parameters and overwrite whatever the
                // request held; a missing parameter record makes both null.
                var revendaParam = new GerRevendaModulo().RetornaParametrosNota(request.Empresa, request.Revenda);

                request.PctMvaIcmsretPf = revendaParam?.PctMvaIcmsstFpf;
                request.PctAliqicmsIcmsretPf = (decimal?)revendaParam?.PctAliqicmsIcmsretPf;

                result.PctMvaIcmsretPf = request.PctMvaIcmsretPf != null ? request.PctMvaIcmsretPf : null;
                result.PctAliqicmsIcmsretPf = request.PctAliqicmsIcmsretPf != null ? request.PctAliqicmsIcmsretPf : null;

                // The mutated request is reused as input to the shared calculation, so base and
                // value follow the reloaded MVA and rate. When both are null, the base is kept and
                // the value is computed with rate 0.
                var retorno = PctAliqicmsIcmsretPfExit(request);

                result.BaseIcmsRetidoPf = retorno.BaseIcmsRetidoPf;
                result.ValIcmsRetidoPf = retorno.ValIcmsRetidoPf;
            }

            return result;
        }

        public ValDescontoExitResult ValDescontoExit(ValDescontoExitRequest request)
        {
            var result = new ValDescontoExitResult();
            GerRevendaModulo gerRevenda = new GerRevendaModulo(request.Empresa, request.Revenda);

            result.BaseIcmsRetidoBruto = request.BaseIcmsRetidoBruto;

            // Sets the flag to 'S' when the dealer's UF is "PI", or when its Marca is "RENA" and
            // CNPUtils.CompareValue reports 0 for discount against retained ICMS with tolerance
            // 0.001. Nulls compare as 0, so two missing values match. Otherwise the request's flag
            // is returned unchanged.
            if (gerRevenda.ObterUF(request.Empresa, request.Revenda) == "PI" ||
                (gerRevenda.Marca == "RENA" && CNPUtils.CompareValue(request.ValDesconto ?? 0, request.ValIcmsRetido ?? 0, 0.001) == 0))
            {
                result.BaseIcmsRetidoBruto = 'S';
            }

            return result;
        }
    }
}
