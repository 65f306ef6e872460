/*
 * Imports an externally issued fiscal note into the billing tables in three stages that callers
 * run in order: GravaNFCapa reserves a billing operation number and a general operation number and
 * writes the note header, GravaNFFormaPagamento writes the payment-condition rows keyed by that
 * billing operation number, and GravaNFDescLivre writes each item and refreshes header totals. All
 * writes use the company, branch and user fixed at construction and the shared DbContext, and they
 * take the caller's transaction so the stages can commit or roll back together. Other methods undo
 * an import (conditions, items, then header), cancel an authorized note, record number-range
 * voids, patch single header columns and zero ICMS on a header and one item.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Faturamento.NFE;
using MelveLin.DTO.Models.Geral;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using MelveLin.Infra.Interfaces;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;



namespace MelveLin.Faturamento.Modulo
{
    /// <summary>
    /// Each instance is bound to one company, branch and user, and every helper module it holds is
    /// built on the same DbContext, so all writes made through it share that context.
    /// </summary>
    public class FatBelrorixImportaNotaFiscalModulo : BaseModulo
    {
        /// <summary>
        /// Company key stamped on every row written and used as a filter in the deletes and in the
        /// origin-note lookup.
        /// </summary>
        private readonly int Empresa;
        private readonly int Revenda;
        /// <summary>
        /// User recorded on the general operation and the header, and used to find the user's cash
        /// register for payment rows.
        /// </summary>
        private readonly int Usuario;
        private readonly FatOperacaoModulo fatOperacaoModulo;
        private readonly GerOperacaoModulo gerOperacaoModulo;
        private readonly FatMovimentoCapaModulo fatMovimentoCapaModulo;
        private readonly FuncoesGerais funcoesGerais;
        private readonly FatOperacaoCondicaoModulo fatOperacaoCondicaoModulo;
        private readonly FatMovimentoDescLivreModulo fatMovimentoDescLivreModulo;
        private readonly UsuariosModulo usuariosModulo;
        /// <summary>
        /// A second instance of the same type as fatOperacaoCondicaoModulo; this one serves only
        /// the delete calls in GravaNFFormaPagamento and ExcluirNfDescricaoLivre, while the other
        /// one does the inserts.
        /// </summary>
        private readonly FatOperacaoCondicaoModulo moduloOperacao;
        /// <summary>
        /// Built inline with no arguments, unlike the other helpers, so it does not receive the
        /// DbContext this class is given; it is used only to read the fiscal-book settings of a
        /// note model.
        /// </summary>
        private readonly FatModeloNfUsofiscalModulo fatModeloNfUsofiscalModulo = new FatModeloNfUsofiscalModulo();


        /// <summary>
        /// Delegates with a null context, leaving it to BaseModulo to decide which context
        /// DbContext exposes.
        /// </summary>
        public FatBelrorixImportaNotaFiscalModulo(int empresa, int revenda, int usuario) : this(empresa, revenda, usuario, null) { }
        /// <summary>
        /// The helpers below are built from the base class DbContext property rather than from the
        /// parameter, so they get whatever context BaseModulo settled on.
        /// </summary>
        public FatBelrorixImportaNotaFiscalModulo(int empresa, int revenda, int usuario, IMelveLinDbContext _dbContext) : base(_dbContext)
        {
            Empresa = empresa;
            Revenda = revenda;
            Usuario = usuario;
            fatOperacaoModulo = new FatOperacaoModulo(DbContext);
            gerOperacaoModulo = new GerOperacaoModulo(DbContext);
            fatMovimentoCapaModulo = new FatMovimentoCapaModulo(DbContext);
            funcoesGerais = new FuncoesGerais(DbContext);
            fatOperacaoCondicaoModulo = new FatOperacaoCondicaoModulo(DbContext);
            fatMovimentoDescLivreModulo = new FatMovimentoDescLivreModulo(DbContext);
            usuariosModulo = new UsuariosModulo(DbContext);
            moduloOperacao = new FatOperacaoCondicaoModulo(DbContext);

        }


        //<summary>
        //Grava a primeira nota Fiscal BELRORIX
        //</summary>

        public Tuple<FatMovimentoCapaDadosModel, string> GravaNFCapa(FatBelrorixNotaFiscalRequest junNotaFiscalRequest, decimal? custoMedioItem, string chaveNfeDeOrigem, DbTransaction transaction = null)
        {

            #region Obtendo o próximo número do Fat_Operacao
            // Reserves the next FAT_OPERACAO number for this company and branch; the header's
            // Fatoperacao points at it and GravaNFFormaPagamento later keys payment rows on the
            // same value.
            var fatOperacaoRequest = new FatOperacaoModel
            {
                Empresa = this.Empresa,
                Revenda = this.Revenda,
                Operacao = funcoesGerais.BuscaProximoNumero(this.Empresa, Revenda, "FAT_OPERACAO", "OPERACAO"),
                DtaOperacao = DateTime.Now,
            };
            #endregion

            // The operation row must exist before the header is written, since the header carries
            // its number.
            fatOperacaoModulo.CriaRegistroFatOperacao(fatOperacaoRequest, transaction);

            #region Obtendo o próximo número do Ger_Operacao
            // Same pattern for GER_OPERACAO; the description is cut to 30 characters, so a
            // 45-character contact name keeps only its first 30.
            var gerOperacaoRequest = new GerOperacaoModel
            {
                Empresa = this.Empresa,
                Revenda = this.Revenda,
                Operacao = funcoesGerais.BuscaProximoNumero(this.Empresa, this.Revenda, "GER_OPERACAO", "OPERACAO"),
                DtaOperacao = DateTime.Now,
                DesOperacao = junNotaFiscalRequest.DesContato.Truncate(30),//A descrição Considera a coluna [destContact] do xml
                Usuario = this.Usuario
            };
            #endregion

            // Must run before the header insert below, which stores gerOperacaoRequest.Operacao as
            // the header's Operacao.
            gerOperacaoModulo.CriaRegistroGerOperacao(gerOperacaoRequest, transaction);

            // Header row; long.Parse throws FormatException if NumeroNota is not purely numeric.
            // Freight, insurance, other charges and discount are fixed at zero, TipoNf is 'E', the
            // three flags are 'S', and CodModeloNfUsofiscal is overwritten a few lines below.
            var fatMovimentoCapaRequest = new FatMovimentoCapaDadosModel
            {
                Empresa = this.Empresa,
                Revenda = this.Revenda,
                TipoTransacao = junNotaFiscalRequest.TipoTransacao,
                NumeroNotaFiscal = long.Parse(junNotaFiscalRequest.NumeroNota),
                SerieNotaFiscal = junNotaFiscalRequest.SerieNf,
                Contador = (int)junNotaFiscalRequest.Contador, //Contador [@nNF] --> Número da NF-e que pode não ser sequencial conforme regra da GDAF
                DtaEntradaSaida = junNotaFiscalRequest.DataEntradaSaida, // [dhSaiEnt]
                DtaDocumento = junNotaFiscalRequest.DataDocumento, // [dhEmi]
                Modalidade = junNotaFiscalRequest.ModalidadeNf, //Modalidade [@modFrete]
                Status = junNotaFiscalRequest.Status,
                ViaTransporte = junNotaFiscalRequest.ViaTransporte, //Modelo da Nota.
                Fatoperacao = fatOperacaoRequest.Operacao,
                Cliente = junNotaFiscalRequest.Cliente,
                Departamento = junNotaFiscalRequest.Departamento,
                Operacao = gerOperacaoRequest.Operacao,
                Usuario = Usuario,
                Cancelar = junNotaFiscalRequest.Cancelar,
                TotNotaFiscal = junNotaFiscalRequest.ValorTotal, //Valor Total Nota Fiscal [Total/ICMSTot/vNF]
                TotMercadoria = junNotaFiscalRequest.ValorTotalMercadoria, //Valor Total Mercadorias [Total/ICMSTot/vProd]
                TotServicos = junNotaFiscalRequest.ValorTotalServicos, //Valor total Serviços [Total/ICMSTot/vServ]
                ValBaseIcms = junNotaFiscalRequest.ValorTotalBaseIcms, //Valor Total BaseIcms ( Valor total do ICMS que incide na nota, formado pelo ICMS de todos os itens, se 0 o ICMS será recalculado)[Total/ICMSTot/vBC]
                TotCustoMedio = custoMedioItem,
                ValIcms = junNotaFiscalRequest.ValorTotalIcms, //Valor total Icms [Total/ICMSTot/vICMS]
                ValFrete = 0, //Valor Total Frete [Total/ICMSTot/vFrete]
                ValSeguro = 0, //Valor total Seguros [Total/ICMSTot/vSeg]
                ValEncargosFinanceiros = 0, //Valor total Outras Despesas Acessórias [Total/ICMSTot/vOutro]
                Valdesconto = 0, //Valor total Desconto [Total/ICMSTot/vDesc]
                CodModeloNfUsofiscal = junNotaFiscalRequest.CodModeloNf,//Código Model Nf--------------------
                Observacao = junNotaFiscalRequest.Observacao.Truncate(50),//Informações Adicionais [infAdic/infCpl]
                NfIntegracaoEl = 'S', //Nota vinda de integracao 
                NfPendenteFinanceiroEl = 'S', //Nota pendente de processamento do financeiro
                NfPendenteContabilEl = 'S', // Nota pendente de processamento do contabil
                NfeChaveAcesso = junNotaFiscalRequest.ChaveNFe,
                NfeFormaEnvio = junNotaFiscalRequest.FormaEnvio,
                NfeSituacao = junNotaFiscalRequest.NfeSituacao,
                StatusEnvioDome = junNotaFiscalRequest.StatusEnvioDome,
                TipoProcessoDome = junNotaFiscalRequest.TipoProcessoDome,
                NfeDataHoraRecibo = junNotaFiscalRequest.NfeDtaHoraRecibo,
                NfeJustificaCancel = junNotaFiscalRequest.NfeJustificaCancel,
                NfeXmotivo = junNotaFiscalRequest.NfeXMotivo,
                NfeProtocoloEmissao = junNotaFiscalRequest.NfProtocoloEmissao,
                NfeDtaEnvio = junNotaFiscalRequest.DataEntradaSaida,
                NfeReciboSefaz = junNotaFiscalRequest.NfeReciboSefaz,
                TipoNf = 'E', //Entrada
                Cstat = junNotaFiscalRequest.Cstat,
                UfCliente = junNotaFiscalRequest.UfCliente,
                DtaProcessamento = junNotaFiscalRequest.DataProcessamento,
                EhNotaConhec = junNotaFiscalRequest.EhNotaConhec,
                TipoNfDespesa = junNotaFiscalRequest.TipoNfDespesa,
                ValIsento = junNotaFiscalRequest.ValorIsento,
                ValBaseIss = junNotaFiscalRequest.ValorTotalBaseISS,
                ValIss = junNotaFiscalRequest.ValorTotalSS,
                BaseInssFunrural = junNotaFiscalRequest.InssBase,
                ValInssFunrural = junNotaFiscalRequest.InssValor,
                BaseRatFunrural = junNotaFiscalRequest.RatBase,
                ValRatFunrural = junNotaFiscalRequest.RatValor,
                BaseSenarFunrural = junNotaFiscalRequest.SenarBase,
                ValSenarFunrural = junNotaFiscalRequest.SenarValor,
                Origem = junNotaFiscalRequest.OrigemPagamento,
                ValPis = junNotaFiscalRequest.VPis,
                ValCofins = junNotaFiscalRequest.VCofins
            };

            // Reads the transaction type's subtype; only the subtype is used, to tell return
            // transactions ('D') apart from the rest.
            var tipoTransacao = ObterTipoTransacao(junNotaFiscalRequest.TipoTransacao, transaction);
            // The fiscal-book settings of the note model replace the request's model code and set
            // the two integration flags on the header.
            var dadosModeloNfLivroFiscal = fatModeloNfUsofiscalModulo.ObterDadosDoModeloNFLicroFiscal(junNotaFiscalRequest.CodModeloNf);
            fatMovimentoCapaRequest.IntegracaoLivroFiscal = dadosModeloNfLivroFiscal.integracaoLivroFiscal;
            fatMovimentoCapaRequest.IntegraSpedPisCofins = dadosModeloNfLivroFiscal.integraSpedPisCofins;
            fatMovimentoCapaRequest.CodModeloNfUsofiscal = dadosModeloNfLivroFiscal.codModeloNfUsofiscal;


            #region Tratamento para operações de devolução, pois o campo tposNf vem '0', visto que o front recebe os mesmos tipos das duas operações ( 0- entrada, 1- saída)
            // Runs only when an origin key is present and the configured transaction type is not a
            // return type; a note that refers to another note but is booked under a non-return
            // type is checked for being a return itself.
            if ((tipoTransacao.SubTipo) != 'D' && !string.IsNullOrWhiteSpace(chaveNfeDeOrigem)) //SubTipo 'D' é o subtipo de transação de devolução.
            {

                // FinNFe '4' is the NF-e purpose value for a return, so a return note under a
                // non-return transaction type is rejected before anything else is written to the
                // header.
                if (junNotaFiscalRequest.FinNFe == '4')
                {
                    throw new BeltaroException($@"[Erro 2818] A NF-e [{fatMovimentoCapaRequest.NumeroNotaFiscal}-{fatMovimentoCapaRequest.SerieNotaFiscal}] é de devolução mas o tipo da transação [{fatMovimentoCapaRequest.TipoTransacao}] não é de devolução. Ajustar a informação em [Configuração -> Cadastros -> Parâmetros de Integração BELRORIX] no campo [TIPO_TRANSACAO].");
                }

            }
            #endregion 


            #region Nf devolucão 


            // Any origin key triggers the lookup, whatever the transaction subtype, so every note
            // that references another must find it.
            if (!string.IsNullOrWhiteSpace(chaveNfeDeOrigem))
            {

                // The origin note must be a header of this company and branch with STATUS 'F' and
                // no cancellation protocol; otherwise the import stops with error 2913 and no
                // header is written.
                var nota = VerificarNfeAutorizadaSeExistePelaChave(Empresa, Revenda, chaveNfeDeOrigem) ?? throw new BeltaroException($"[Erro 2913] NF-e [{fatMovimentoCapaRequest.NumeroNotaFiscal}-{fatMovimentoCapaRequest.SerieNotaFiscal}] é uma devolução e não foi encontrada a nota de origem, referente a chave [{chaveNfeDeOrigem}].");

                // Copies the origin note's identifying keys into the reference columns so the new
                // header points back at it.
                fatMovimentoCapaRequest.NfReferencialNota = nota.NfReferencialNota;
                fatMovimentoCapaRequest.NfReferencialSerie = nota.NfReferencialSerie;
                fatMovimentoCapaRequest.NfReferencialTransacao = nota.NfReferencialTransacao;
                fatMovimentoCapaRequest.NfReferencialContador = nota.NfReferencialContador;
                fatMovimentoCapaRequest.NfeReferencialChaveAcesso = nota.NfReferencialChaveAcesso;
                // Links the new header to the origin note's billing operation, company and branch.
                fatMovimentoCapaRequest.FatoperacaoOriginal = nota.FatOperacao;
                fatMovimentoCapaRequest.EmpresaOrigem = nota.EmpresaOrigem;
                fatMovimentoCapaRequest.RevendaOrigem = nota.RevendaOrigem;
                // Replaces the UF taken from the request with the origin note's UF.
                fatMovimentoCapaRequest.UfCliente = nota.UfCliente;
            }



            #endregion

            // The header insert is the only step in this method whose failure is reported by
            // message rather than by exception.
            var resultado = fatMovimentoCapaModulo.CriaRegistroFatMovimentoCapa(fatMovimentoCapaRequest, transaction, false);
            //Quando o retorno do método é diferente de 'Registro gravado com sucesso', então não devemos continuar.
            if (resultado.Equals("Registro gravado com sucesso"))
            {
                // On success the caller gets the filled header model, which carries the operation
                // numbers needed by the payment and item stages.
                return new Tuple<FatMovimentoCapaDadosModel, string>(fatMovimentoCapaRequest, null);
            }
            else
            {
                // On failure the model is null and the second item holds the module's message.
                return new Tuple<FatMovimentoCapaDadosModel, string>(null, resultado);
            }
        }

        /// <summary>
        /// Finds a finalized ('F'), uncancelled header with the given access key in this company
        /// and branch, returning the reference fields under the alias names that
        /// FatNotaReferencialModel maps; GravaNFCapa treats a null result as not found. Once
        /// CancelarRegistroNfeAutorizada sets the cancel protocol, a note is no longer returned
        /// here.
        /// </summary>
        FatNotaReferencialModel VerificarNfeAutorizadaSeExistePelaChave(int empresa, int revenda, string chave)
        {

            string sql = $@"select fmc.NUMERO_NOTA_FISCAL as NFReferencialNota,
                                      fmc.SERIE_NOTA_FISCAL as NFReferencialSerie,
                                      fmc.TIPO_TRANSACAO as NFReferencialTransacao,
                                      fmc.CONTADOR as NFReferencialContador,
                                      fmc.NFE_CHAVE_ACESSO as NFReferencialChaveAcesso,
                                      fmc.FATOPERACAO as FatOperacao,
                                      fmc.UF_CLIENTE as UfCliente,
                                      fmc.EMPRESA as EmpresaOrigem,
                                      fmc.REVENDA as RevendaOrigem,
                                      fmc.CANCELAR as CancelarOrigem
                                 from FAT_MOVIMENTO_CAPA fmc
                                where fmc.EMPRESA = :empresa
                                  and fmc.REVENDA = :revenda
                                  and fmc.NFE_CHAVE_ACESSO = :chave
                                  and fmc.STATUS = 'F'
                                  and fmc.NFE_PROTOCOLO_CANCEL is null ";




            return DbContext.Obter<FatNotaReferencialModel>(sql, new { empresa, revenda, chave });
        }

        /// <summary>
        /// Looks up payment-condition rows whose OPERACAO is the billing operation of the header
        /// identified by company, branch, number, series, transaction type and contador; a header
        /// without condition rows, or no matching header, yields no row.
        /// </summary>
        public int VerificarSeExisteFatOperacaoCondicaoBelrorix(int empresa, int revenda, long numeroNotaFiscal, string serieNotaFiscal, string tipoTransacao, int contador, IDbTransaction transaction = null)
        {
            string sql = @"SELECT
	                          foc.*
                          FROM
	                          FAT_OPERACAO_CONDICAO foc
                          WHERE
	                          foc.OPERACAO IN (
	                          SELECT
		                          fmc.FATOPERACAO
	                          FROM
		                          FAT_MOVIMENTO_CAPA fmc
	                          WHERE
		                          fmc.EMPRESA = :empresa
		                          AND fmc.REVENDA = :revenda
		                          AND fmc.NUMERO_NOTA_FISCAL = :numeroNotaFiscal
		                          AND fmc.SERIE_NOTA_FISCAL = :serieNotaFiscal
		                          AND fmc.TIPO_TRANSACAO = :tipoTransacao
		                          AND fmc.CONTADOR = :contador)
	                          AND foc.EMPRESA = :empresa
	                          AND foc.REVENDA = :revenda";

            // ObterScalar reads a single value from the query result; callers get an int back.
            return DbContext.ObterScalar<int>(sql, new { empresa, revenda, numeroNotaFiscal, serieNotaFiscal, tipoTransacao, contador }, transaction);
        }


        /// <summary>
        /// Writes the payment-condition rows of a note under the billing operation number; returns
        /// true only if the rows it tried to write were accepted.
        /// </summary>
        public bool GravaNFFormaPagamento(int condicaoPagamento, decimal valor, int fatOperacao, int banco, FatFaturaNFEModel fatura, List<FatDuplicataNFEModel> duplicatas, long numeroNF, DbTransaction transaction)
        {
            var status = false;

            // Cash register of the user at this company and branch; may be null and is stored as
            // such.
            int? caixaUsuario = usuariosModulo.BuscaCaixaUsuarioRevenda(this.Empresa, this.Revenda, this.Usuario);

            FatOperacaoCondicaoModel fatOperacaoCondicaoRequest = new FatOperacaoCondicaoModel();

            // With installments, one row per installment; without, a single row for the whole
            // value.
            if (duplicatas != null && duplicatas.Count > 0)
            {
                // Installment rows are numbered from 1 in list order: three installments get
                // contador 1, 2 and 3.
                int contador = 1;
                foreach (var item in duplicatas)
                {
                    #region montando objeto
                    fatOperacaoCondicaoRequest.NroDuplicataEL = item.NroDuplicata.Length >= 3 ? item.NroDuplicata.Substring(0, 2) : item.NroDuplicata;
                    fatOperacaoCondicaoRequest.Empresa = this.Empresa;
                    fatOperacaoCondicaoRequest.Revenda = this.Revenda;
                    fatOperacaoCondicaoRequest.Operacao = fatOperacao;
                    fatOperacaoCondicaoRequest.Condicao = condicaoPagamento;
                    fatOperacaoCondicaoRequest.Contador = contador++;
                    // Each row takes the installment's own value and due date, not the total
                    // passed in valor.
                    fatOperacaoCondicaoRequest.ValOperacaoCondicao = item.ValorDuplicata;
                    fatOperacaoCondicaoRequest.DtaVenctoEL = item.DataVencimento;
                    fatOperacaoCondicaoRequest.Banco = banco;
                    fatOperacaoCondicaoRequest.Caixa = caixaUsuario;
                    // With no invoice number, the note number is used instead, so note 4521
                    // becomes "4521".
                    if (fatura.NroFatura == null)
                    {
                        fatOperacaoCondicaoRequest.NroFaturaEL = numeroNF.ToString();
                    }
                    else
                    {
                        // Invoice numbers longer than 12 characters are cut to their first 12; a
                        // 15-character number keeps its first 12.
                        fatOperacaoCondicaoRequest.NroFaturaEL = fatura.NroFatura.Length > 12 ? fatura.NroFatura.Substring(0, 12) : fatura.NroFatura;
                    }

                    #endregion

                    // Only the "Nenhum registro foi gravado" message counts as failure here; any
                    // other message is taken as success for this installment.
                    if (fatOperacaoCondicaoModulo.CriaRegistroFatOperacaoCondicao(fatOperacaoCondicaoRequest, transaction)
                    .Equals("Nenhum registro foi gravado"))
                    {
                        // On the first failed installment the delete is called with contador 0 and
                        // the loop stops, so the method returns false.
                        moduloOperacao.DeletaRegistroFatOperacaoCondicao(Empresa, Revenda, fatOperacao, condicaoPagamento, 0, transaction);
                        status = false;
                        break;
                    }
                    else
                    {
                        // Status reflects the last installment written, since any failure breaks
                        // out of the loop first.
                        status = true;
                    }



                }

            }
            else
            {

                #region montando objeto
                // Single-row path: contador is 1, the full value is used, and the check due date
                // is set to today.
                fatOperacaoCondicaoRequest.Empresa = this.Empresa;
                fatOperacaoCondicaoRequest.Revenda = this.Revenda;
                fatOperacaoCondicaoRequest.Operacao = fatOperacao;
                fatOperacaoCondicaoRequest.Condicao = condicaoPagamento;
                fatOperacaoCondicaoRequest.Contador = 1;
                fatOperacaoCondicaoRequest.ValOperacaoCondicao = valor;
                fatOperacaoCondicaoRequest.Banco = banco;
                fatOperacaoCondicaoRequest.DtaVencimentoCheque = DateTime.Today;
                fatOperacaoCondicaoRequest.Caixa = caixaUsuario;

                if (fatura.NroFatura == null)
                {
                    fatOperacaoCondicaoRequest.NroFaturaEL = numeroNF.ToString();
                }
                else
                {
                    fatOperacaoCondicaoRequest.NroFaturaEL = fatura.NroFatura.Length > 12 ? fatura.NroFatura.Substring(0, 12) : fatura.NroFatura;
                }

                #endregion

                // Unlike the installment loop, this path needs the exact success text; any other
                // message leaves status false.
                if (fatOperacaoCondicaoModulo.CriaRegistroFatOperacaoCondicao(fatOperacaoCondicaoRequest, transaction)
                    .Equals("Registro gravado com sucesso"))
                {
                    status = true;
                }
            }

            return status;
        }

        /// <summary>
        /// Writes one note item and refreshes the header's PIS/COFINS bases and item quantity.
        /// Throws when the CFOP, the unit of measure or the taxation code is not found, and returns
        /// the message as the second item when the insert reports something other than success.
        /// </summary>
        public Tuple<FatMovimentoDescLivreModel, string> GravaNFDescLivre(FatBelrorixNotaFiscalDescLivreRequest junNotaFiscalDescLivreRequest, decimal totalBasePisAliq, decimal totalBaseCofinsAliq, double quantidadeTotalDeItensDaNota, string ufEntrega, string codModeloNfUsofiscal = null, DbTransaction transaction = null)
        {

            // Read first and validated only after the item model is built.
            int operacaoFiscal = ObterOperacaoFiscal(junNotaFiscalDescLivreRequest.CodigoTributacao, transaction);

            string msgRetorno = string.Empty;


            // The client record is needed only for its Categoria, one of the keys of the CFOP
            // lookup.
            var clienteObj = new FatClienteModulo(DbContext).GetFatCliente(junNotaFiscalDescLivreRequest.Cliente, transaction);

            // CFOP is chosen from transaction type, delivery UF, taxation code padded to two
            // digits, ICMS rate and client category; code 0 becomes "00", 5 becomes "05", 41 stays
            // "41".
            int codigoFiscal = new FuncoesGerais(DbContext).ObterCFOPorDadosDoGrupoICMSDeArquivoXML(
                              Empresa,
                              Revenda,
                              junNotaFiscalDescLivreRequest.TipoTransacao,
                              ufEntrega,
                              junNotaFiscalDescLivreRequest.CodigoTributacao.ToString().PadLeft(2, '0'),
                              junNotaFiscalDescLivreRequest.AliquotaIcms,
                              clienteObj.Categoria,
                              transaction);
            // Zero or a negative code means no CFOP matched; the message repeats every lookup key
            // to help find the missing setup.
            if (codigoFiscal <= 0)
            {
                throw new BeltaroParametrosRequestInvalidos(
                    @$"CFO não encontrado. [Tipo Transação:{junNotaFiscalDescLivreRequest.TipoTransacao} - UF Entrega:{ufEntrega} - Código Tributação:{junNotaFiscalDescLivreRequest.CodigoTributacao.ToString().PadLeft(2, '0')} - Aliquota ICMS:{junNotaFiscalDescLivreRequest.AliquotaIcms} - Categoria Cliente:{clienteObj.Categoria} - Cliente:{junNotaFiscalDescLivreRequest.Cliente}]"
                );
            }


            // The unit check runs for every model except "57"; a null or blank model code also
            // gets the check.
            if (string.IsNullOrWhiteSpace(codModeloNfUsofiscal) || !codModeloNfUsofiscal.Equals("57", StringComparison.OrdinalIgnoreCase))
            {
                var possuiUnidade = VerificarUnidadeDeMedida(junNotaFiscalDescLivreRequest.UnidadeDeMedida, transaction: transaction);
                // Service items (cServico set) skip the unit requirement; goods must use a unit
                // registered in PEC_UNIDADE_MEDIDA.
                if (junNotaFiscalDescLivreRequest.cServico == null && !possuiUnidade)
                {
                    throw new BeltaroParametrosRequestInvalidos($"Unidade de Medida [{junNotaFiscalDescLivreRequest.UnidadeDeMedida}] não cadastrada em [Peças -> Cadastros -> Unidades de Medida]");
                }
            }



            // ValTotalNotaItem uses the unit value when it is nonzero, else the service total,
            // both times the quantity: value 12.50 and quantity 4 give 50.00; value 0, service
            // total 100 and quantity 1 give 100.
            FatMovimentoDescLivreModel fatMovimentoDescLivreRequest = new()
            {
                Empresa = this.Empresa,
                Revenda = this.Revenda,
                TipoTransacao = junNotaFiscalDescLivreRequest.TipoTransacao,
                NumeroNotaFiscal = junNotaFiscalDescLivreRequest.NumeroNotaFiscal,
                SerieNotaFiscal = junNotaFiscalDescLivreRequest.SerieNotaFiscal,
                Contador = (int)junNotaFiscalDescLivreRequest.Contador,
                Ordem = junNotaFiscalDescLivreRequest.Ordem,
                CodigoItem = junNotaFiscalDescLivreRequest.CodigoItem, //Código do Item [prod/cProd]
                Descricao = junNotaFiscalDescLivreRequest.Descricao, //Nome do item, no caso de ser serviço então o maxLenght é de 120.  [prod/xProd]
                Quantidade = junNotaFiscalDescLivreRequest.Quantidade, //Quantidade do Item [prod/qCom]
                ValTotalNotaItem = junNotaFiscalDescLivreRequest.Valor != 0 ? junNotaFiscalDescLivreRequest.Valor * (decimal)junNotaFiscalDescLivreRequest.Quantidade : junNotaFiscalDescLivreRequest.ValorTotalServico * (decimal)junNotaFiscalDescLivreRequest.Quantidade,
                CodfiscalOperacao = codigoFiscal, // Meio de Pagamento 
                CodigoTributacao = junNotaFiscalDescLivreRequest.CodigoTributacao,//[prod/CFOP]
                ValFrete = 0,//[prod/vFrete]?? 0 ou Valor que o Item deve pagar de Frete 
                ValSeguro = 0, //Valor de Seguro? 0 ou valor que o Item deve pagar de Seguro.
                ValEncargosFinanceiros = 0,
                ValDesconto = junNotaFiscalDescLivreRequest.Desconto,
                PerDesconto = 0,
                Tipo = junNotaFiscalDescLivreRequest.Tipo, //Nota Nova/Venda.
                Categoria = junNotaFiscalDescLivreRequest.Categoria,//Categoria do Item
                TipoItem = junNotaFiscalDescLivreRequest.TipoItem,
                IncideIrrf = 'N',
                ValIpi = 0,//[@pAliqIpi] - Valor da retenção de IPI. Fixado sempre 0,02 (2%)
                PosicaoFiscal = junNotaFiscalDescLivreRequest.NCM, //Código da Posicao Fiscal (NCM) [prod/NCM]
                BaseIcms = junNotaFiscalDescLivreRequest.BaseIcms,//Valor base do ICMS [prod/vBC]
                AliquotaIcms = junNotaFiscalDescLivreRequest.AliquotaIcms,//Aliquota de ICMS [@pAliqIcms]
                ValIcms = junNotaFiscalDescLivreRequest.ValorIcms,//Valor total do ICMS [@vAliqIcms]
                ValorCustoMedioEL = junNotaFiscalDescLivreRequest.ValorCustoMedio,//Valor de Custo Médio [prod/vUnitTrib]
                EstoqueAtualEL = junNotaFiscalDescLivreRequest.EstoqueAtual,//Estoque Atual
                CustoEstoqueAtualEL = junNotaFiscalDescLivreRequest.CustoEstoqueAtual,
                CodMunDest = junNotaFiscalDescLivreRequest.CodMunDest,
                CodMunOrig = junNotaFiscalDescLivreRequest.CodMunOrig,

                //--//--//--Imposto Pis Cofins IPI Iss
                ValIsento = junNotaFiscalDescLivreRequest.ValorIsento,
                InssBase = junNotaFiscalDescLivreRequest.InssBase,
                InssAliq = junNotaFiscalDescLivreRequest.InssAliq,
                InssValor = junNotaFiscalDescLivreRequest.InssValor,
                RatBase = junNotaFiscalDescLivreRequest.RatBase,
                RatAliq = junNotaFiscalDescLivreRequest.RatAliq,
                RatValor = junNotaFiscalDescLivreRequest.RatValor,
                SenarBase = junNotaFiscalDescLivreRequest.SenarBase,
                SenarAliq = junNotaFiscalDescLivreRequest.SenarAliq,
                SenarValor = junNotaFiscalDescLivreRequest.SenarValor,
                PrefCodMunicipal = junNotaFiscalDescLivreRequest.cServico,
                BaseIssqn = junNotaFiscalDescLivreRequest.vBcISSQN,
                AliquotaIssqn = junNotaFiscalDescLivreRequest.vAliqISSQN,
                ValIssqn = junNotaFiscalDescLivreRequest.vISSQN,
                BasePis = junNotaFiscalDescLivreRequest.BasePis,
                PctPis = junNotaFiscalDescLivreRequest.AliquotaPis,
                ValPis = junNotaFiscalDescLivreRequest.ValorPis,
                BaseCofins = junNotaFiscalDescLivreRequest.BaseCofins,
                PctCofins = junNotaFiscalDescLivreRequest.AliquotaCofins,
                ValCofins = junNotaFiscalDescLivreRequest.ValorCofins
            };

            // A negative fiscal-operation code stops the item before anything is written.
            if (operacaoFiscal < 0)
            {
                throw new BeltaroParametrosRequestInvalidos($"Nao localizamos o codigo de tributaçao [{junNotaFiscalDescLivreRequest.CodigoTributacao}] cadastrada em [Configuração -> Cadastros -> Códigos de tributação]");
            }

            // Code 2 books the whole item total as exempt, replacing the ValIsento taken from the
            // request; code 3 books it as other values; any other code leaves both as built.
            if (operacaoFiscal == 2)
            {
                fatMovimentoDescLivreRequest.ValIsento = fatMovimentoDescLivreRequest.ValTotalNotaItem;
            }
            else if (operacaoFiscal == 3)
            {
                fatMovimentoDescLivreRequest.ValOutros = fatMovimentoDescLivreRequest.ValTotalNotaItem;
            }

            // The check uses the full item key including Ordem, so importing the same note again
            // does not duplicate items and does not refresh header totals.
            var itemJaExisteNota = fatMovimentoDescLivreModulo.ItemJaIncluido(fatMovimentoDescLivreRequest.Empresa, fatMovimentoDescLivreRequest.Revenda, fatMovimentoDescLivreRequest.NumeroNotaFiscal, fatMovimentoDescLivreRequest.SerieNotaFiscal, fatMovimentoDescLivreRequest.TipoTransacao, fatMovimentoDescLivreRequest.Contador, fatMovimentoDescLivreRequest.Ordem, transaction);

            if (!itemJaExisteNota)
            {
                //Gravando a primeira parte da nota para cada item da NFS/collection [Nfe/infNFe/det]
                msgRetorno = fatMovimentoDescLivreModulo.CriaRegistroFatMovimentoDescLivre(fatMovimentoDescLivreRequest, transaction);

                //Atualiza a base do Pis e Cofins da capa da nota de acordo com as bases e Aliq Pis e Cofins dos itens
                if (fatMovimentoCapaModulo.AtualizarBasesDoPisCofinsCapaNota(fatMovimentoDescLivreRequest.Empresa, fatMovimentoDescLivreRequest.Revenda, fatMovimentoDescLivreRequest.TipoTransacao, fatMovimentoDescLivreRequest.Contador, fatMovimentoDescLivreRequest.NumeroNotaFiscal, fatMovimentoDescLivreRequest.SerieNotaFiscal, totalBasePisAliq, totalBaseCofinsAliq, transaction) <= 0)
                {
                    throw new BeltaroException($"Erro ao Atualizar Base Pis e Cofins da nota: [{fatMovimentoDescLivreRequest.NumeroNotaFiscal}-{fatMovimentoDescLivreRequest.SerieNotaFiscal}]");
                }

                // The row count from this update is ignored.
                fatMovimentoCapaModulo.AtualizaQuantidadeTotalDeItensNaCapa(quantidadeTotalDeItensDaNota, fatMovimentoDescLivreRequest.Empresa, fatMovimentoDescLivreRequest.Revenda, fatMovimentoDescLivreRequest.TipoTransacao, fatMovimentoDescLivreRequest.Contador, fatMovimentoDescLivreRequest.NumeroNotaFiscal, fatMovimentoDescLivreRequest.SerieNotaFiscal, transaction);
            }

            // Success is either the exact success text from the insert or an item that already
            // existed.
            if ((!string.IsNullOrWhiteSpace(msgRetorno) && msgRetorno.Equals("Registro gravado com sucesso")) || itemJaExisteNota)
            {
                return new Tuple<FatMovimentoDescLivreModel, string>(fatMovimentoDescLivreRequest, null);
            }
            else
            {
                // Only reached when a new item was inserted and its message was not the success
                // text.
                return new Tuple<FatMovimentoDescLivreModel, string>(null, msgRetorno);
            }

        }

        /// <summary>
        /// Mapping target for ObterTipoTransacao; of the two selected columns only
        /// SUBTIPO_TRANSACAO has a property here.
        /// </summary>
        private class TipoTransacao
        {
            public char? SubTipo { get; }
        }

        /// <summary>
        /// Reads the type and subtype of a transaction code from FAT_TIPO_TRANSACAO; GravaNFCapa
        /// reads only SubTipo from the result.
        /// </summary>
        private TipoTransacao ObterTipoTransacao(string tipoTransacao, DbTransaction transaction = null)
        {
            var sql = @"select ftt.TIPO as Tipo,
                                  ftt.SUBTIPO_TRANSACAO as SubTipo
                             from FAT_TIPO_TRANSACAO ftt
                            where ftt.TIPO_TRANSACAO = :tipoTransacao";

            return DbContext.Obter<TipoTransacao>(sql, new { tipoTransacao }, transaction);
        }


        /// <summary>
        /// Removes an imported note in dependency order: payment conditions, then items, then the
        /// header. Each delete that affects no row throws, so a caller holding the transaction can
        /// roll the partial work back.
        /// </summary>
        public void ExcluirNfDescricaoLivre(long numeroNF, string serieNF, string tipoTransacao, int contador, int? fatOperacao, int? condicaoPagamento, DbTransaction transaction)
        {

            // A null condicaoPagamento compares as false, so the condition delete is skipped and
            // only items and header are removed.
            if (condicaoPagamento >= 0)
            {
                // The note's contador is passed as the condition contador; zero rows deleted
                // aborts before items and header are touched.
                if (moduloOperacao.DeletaRegistroFatOperacaoCondicao(Empresa, Revenda, fatOperacao.Value, condicaoPagamento.Value, contador, transaction) <= 0)
                {
                    throw new BeltaroException($@"Erro ao excluir fat_operacao_condicao da primeira importação da nota [{numeroNF}-{serieNF}]");
                }
            }


            // Item delete keyed by the note fields with Ordem 0.
            var deletaFatMovimentoDescLivreModel = new DeletaRegistroFatMovimentoDescLivreRequestModel
            {
                Empresa = this.Empresa,
                Revenda = this.Revenda,
                NumeroNotaFiscal = numeroNF,
                SerieNotaFiscal = serieNF,
                TipoTransacao = tipoTransacao,
                Contador = contador,
                Ordem = 0
            };

            if (fatMovimentoDescLivreModulo.DeletaRegistroFatMovimentoDescLivre(deletaFatMovimentoDescLivreModel, transaction) <= 0)
            {
                throw new BeltaroException($@"Erro ao excluir fat_movimento_desc_livre da primeira importação da nota [{numeroNF}-{serieNF}]");
            }

            // The header delete is given status 'F'; zero rows removed throws after conditions and
            // items have already been deleted in the transaction.
            if (fatMovimentoCapaModulo.DeletaRegistroFatMovimentoCapaEmAberto(Empresa, Revenda, numeroNF, serieNF, tipoTransacao, contador, 'F', transaction) <= 0)
            {
                throw new BeltaroException($@"Erro ao excluir fat_movimento_capa da primeira importação da nota [{numeroNF}-{serieNF}]");
            }
        }

        /// <summary>
        /// Inserts a number-range void record; parameters bind by name to the model properties, so
        /// DataHoraSolicitado, DataHoraProcessado and Protocolo must exist on the model with these
        /// names. Returns the affected row count.
        /// </summary>
        public int CriarRegistroFatInutilizaNumeroNfe(FatInutilizaNumerosNfeBelrorixModel model, DbTransaction transaction)
        {

            #region Sql
            var sql = @"INSERT INTO FAT_INUTILIZA_NUMEROS_NFE (EMPRESA,
                                                                  REVENDA,
                                                                  ANO,
                                                                  MODELO,
                                                                  SERIE,
                                                                  NRO_INICIAL,
                                                                  NRO_FINAL,
                                                                  JUSTIFICATIVA,
                                                                  DATA_HORA_SOLICITACAO,
                                                                  DATA_HORA_PROCESSAMENTO,
                                                                  NRO_PROTOCOLO,
                                                                  XML_NOTA,
                                                                  STATUS_ENVIO_DOME)
                                                          VALUES (:Empresa,
                                                                  :Revenda,
                                                                  :Ano,
                                                                  :Modelo,
                                                                  :Serie,
                                                                  :NroInicial,
                                                                  :NroFinal,
                                                                  :Justificativa,
                                                                  :DataHoraSolicitado,
                                                                  :DataHoraProcessado,
                                                                  :Protocolo,
                                                                  :XmlNota,
                                                                  :StatusEnvioDome)";
            #endregion
            return DbContext.Execute(sql, model, transaction);
        }



        /// <summary>
        /// Marks a header cancelled ('C') in place, storing the protocol, reason, send status and
        /// cancel date, and flags it again as an integration note; returns the rows updated, 0 when
        /// no header matches the six key columns.
        /// </summary>
        public int CancelarRegistroNfeAutorizada(FatMovimentoNfeCapaBaseModel notaCapa, string procotolo, char? statusEnvioDome, char? tipoProcessoDome, string motivo, DateTime data, DbTransaction transaction)
        { //Essae método é utilizado para cancelar uma nota de venda diretamente apenas com informações da nota de venda.
            var empresa = notaCapa.Empresa;
            var revenda = notaCapa.Revenda;
            var nota = notaCapa.NumeroNotaFiscal;
            var serie = notaCapa.SerieNotaFiscal;
            var contador = notaCapa.Contador;
            var tipoTransacao = notaCapa.TipoTransacao;

            #region Sql
            var sql = string.Empty;
            sql += @"UPDATE
	                           FAT_MOVIMENTO_CAPA
                           SET
	                           STATUS = 'C',
	                           TIPO_PROCESSO_DOME = :tipoProcessoDome,
	                           STATUS_ENVIO_DOME = :statusEnvioDome,
	                           NFE_PROTOCOLO_CANCEL = :procotolo,
	                           NFE_JUSTIFICA_CANCEL = :motivo,
	                           NF_INTEGRACAO_EL = 'S',
                               DTA_CANCELAMENTO_NOTA = :data
                          WHERE
	                           EMPRESA = :empresa
	                           AND REVENDA = :revenda
	                           AND NUMERO_NOTA_FISCAL = :nota
	                           AND SERIE_NOTA_FISCAL = :serie
	                           AND CONTADOR = :contador
	                           AND TIPO_TRANSACAO = :tipoTransacao";
            #endregion

            return DbContext.Execute(sql, new
            {
                tipoProcessoDome,
                statusEnvioDome,
                procotolo,
                motivo,
                data,
                empresa,
                revenda,
                nota,
                serie,
                contador,
                tipoTransacao
            }, transaction);
        }

        /// <summary>
        /// A third-party note is not marked cancelled but deleted through ExcluirNfDescricaoLivre,
        /// always with contador 1.
        /// </summary>
        public void CancelarRegistroNfeTerceiro(long numeroNota, string serieNota,
            int operacao, int condicaoPagamento, string tipoTransacao, DbTransaction transaction)
        {
            ExcluirNfDescricaoLivre(numeroNota, serieNota, tipoTransacao, 1, operacao, condicaoPagamento, transaction);
        }

        /// <summary>
        /// Sets the contact on one header; returns the rows updated without throwing when none
        /// match.
        /// </summary>
        public int AtualizarContatoFatMovimentoCapa(int contato, int empresa, int revenda,
            long numeroNF, string serieNF, string tipoTransacao, int contador, DbTransaction transaction = null)
        {
            var sql = @"update FAT_MOVIMENTO_CAPA" +
                                    "   set CONTATO = :contato where EMPRESA = :empresa" +
                                    "   and REVENDA = :revenda" +
                                    "   and NUMERO_NOTA_FISCAL = :numeroNF" +
                                    "   and SERIE_NOTA_FISCAL = :serieNF" +
                                    "   and CONTADOR = :contador" +
                                    "   and TIPO_TRANSACAO = :tipoTransacao";

            return DbContext.Execute(sql, new { contato, empresa, revenda, numeroNF, serieNF, contador, tipoTransacao }, transaction);
        }

        /// <summary>
        /// Sets the cross-reference on one header and throws when no row matches, so callers need
        /// not check a result.
        /// </summary>
        public void AtualizarRefCruzadaMovimentoCapa(long refCruzada, int empresa, int revenda,
            long numeroNF, string serieNF, string tipoTransacao, int contador, DbTransaction transaction)
        {

            #region Sql
            var sql = @"UPDATE
	                            FAT_MOVIMENTO_CAPA
                            SET
	                            REFCRUZADA = :refCruzada
                            WHERE
	                            EMPRESA = :empresa
	                            AND REVENDA = :revenda
	                            AND NUMERO_NOTA_FISCAL = :numeroNF
	                            AND SERIE_NOTA_FISCAL = :serieNF
	                            AND CONTADOR = :contador
	                            AND TIPO_TRANSACAO = :tipoTransacao";
            #endregion

            if (DbContext.Execute(sql, new
            {
                refCruzada,
                empresa,
                revenda,
                numeroNF,
                serieNF,
                contador,
                tipoTransacao
            }, transaction) <= 0)
            {
                throw new BeltaroException("Não conseguiu atualizar o campo 'REFCRUZADA da FAT_MOVIMENTO_CAPA.'");
            }

        }

        /// <summary>
        /// True when at least one PEC_UNIDADE_MEDIDA row has this exact unit code.
        /// </summary>
        private bool VerificarUnidadeDeMedida(string unidade, IDbTransaction transaction = null)
        {
            var sql = @"select count(UNIDADE_MEDIDA)
                           from PEC_UNIDADE_MEDIDA
                          where UNIDADE_MEDIDA = :unidade";

            return DbContext.ExecuteScalar<int>(sql, new { unidade }, transaction: transaction) > 0;
        }

        /// <summary>
        /// Moves the ICMS of one item into deferred and other values: the header's ICMS base and
        /// value are zeroed and its other-ICMS and deferred columns are set to the vBC and vDif
        /// passed in this call, then the matching item gets the same treatment.
        /// </summary>
        public void AtualizaCapaNota(int empresa, int revenda, long numeroNF, string serieNF, string tipoTransacao, int contador, int ordem, decimal vDif, decimal vBC, DbTransaction transaction)
        {

            var sql = @"UPDATE
	                        FAT_MOVIMENTO_CAPA
                        SET
	                        VAL_BASE_ICMS = 0.00,
	                        VAL_ICMS = 0.00,
	                        VAL_OUTROS_ICMS = :vBC,
	                        VAL_ICMS_DIFERIDO = :vDif
                        WHERE
	                        EMPRESA = :empresa
	                        AND REVENDA = :revenda
	                        AND TIPO_TRANSACAO = :tipoTransacao
	                        AND CONTADOR = :contador
	                        AND NUMERO_NOTA_FISCAL = :numeroNF
	                        AND SERIE_NOTA_FISCAL = :serieNF";
            // The row count is not checked; the item update runs even when no header matched.
            DbContext.Execute(sql, new { vBC, vDif, empresa, revenda, numeroNF, serieNF, tipoTransacao, contador }, transaction);

            AtualizaDescItem(empresa, revenda, numeroNF, serieNF, tipoTransacao, contador, ordem, vDif, vBC, transaction);
        }

        /// <summary>
        /// Same zeroing on the single item picked by Ordem, which also zeroes its ICMS rate and
        /// puts vBC in VAL_OUTROS.
        /// </summary>
        private void AtualizaDescItem(int empresa, int revenda, long numeroNF, string serieNF, string tipoTransacao, int contador, int ordem, decimal vDif, decimal vBC, DbTransaction transaction)
        {
            var sql = @"UPDATE
	                        FAT_MOVIMENTO_DESC_LIVRE
                        SET
	                        BASE_ICMS = 0.00,
	                        VAL_ICMS = 0.00,
	                        VAL_OUTROS = :vBC,
	                        VAL_ICMS_DIFERIDO = :vDif,
	                        ALIQUOTA_ICMS = 0.00
                        WHERE
	                        EMPRESA = :empresa
	                        AND REVENDA = :revenda
	                        AND TIPO_TRANSACAO = :tipoTransacao
	                        AND CONTADOR = :contador
	                        AND NUMERO_NOTA_FISCAL = :numeroNF
	                        AND SERIE_NOTA_FISCAL = :serieNF
	                        AND ORDEM = :ordem";
            DbContext.Execute(sql, new { vBC, vDif, empresa, revenda, numeroNF, serieNF, tipoTransacao, contador, ordem }, transaction);
        }

        /// <summary>
        /// Returns the fiscal-operation code of a taxation code; GravaNFDescLivre rejects negative
        /// values and uses 2 and 3 to pick exempt or other values for the item total.
        /// </summary>
        public int ObterOperacaoFiscal(int codigoTributacao, IDbTransaction transaction = null)
        {
            var sql = @"select operacao_fiscal
                         from ger_codigo_tributacao
                         where codigo_tributacao = :codigoTributacao";

            return DbContext.ExecuteScalar<int>(sql, new { codigoTributacao }, transaction);
        }

    }
}
