/*
 * Issues one vehicle entry or exit fiscal note for a workshop service order and records it across
 * the billing and workshop tables. GeraNF reads the order, vehicle, model, colour and customer in
 * one query. It picks the entry or exit parameter set by customer type and by whether the
 * customer's state differs from the dealer's. It returns early when a billed or open note already
 * exists for the same order and transaction type; otherwise it reserves operation numbers, opens a
 * CRM contact, then writes the note header, its single free-description item, payment condition
 * and payment form. The parameter value "R" in ImprimirNfVeiculoNaOs decides whether the note is
 * tied to the order through OFI_FICHA_MOVIMENTO or raised as an open "DL" note with a new
 * attendance and cash-desk record.
 */
using System;
using System.Data.Common;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Utils.Enums;
using MelveLin.Geral.Modulos;
using MelveLin.Faturamento.Modulo;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Interfaces.CRM;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Oficina.Modulos;
using MelveLin.DTO.Models.Geral;
using MelveLin.Faturamento.Modulos;
using MelveLin.Utils;
#nullable disable

namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// Registered through ClassInjection, but it builds its collaborators itself in the constructor
    /// instead of receiving them.
    /// </summary>
    [ClassInjection]
    public class GeraNFEntradaSaidaVeiculoModulo : BaseModulo
    {
        /// <summary>
        /// Collaborator modules: those built with the constructor's context share it, and the rest
        /// are built without one.
        /// </summary>
        private readonly GerRevendaModulo gerRevendaModulo;
        private readonly FatClienteModulo fatClienteModulo;
        private readonly OfiParametroModulo ofiParametroModulo;
        private readonly FuncoesGerais funcoesGerais;
        private readonly FatOperacaoModulo fatOperacaoModulo;
        private readonly GerOperacaoModulo gerOperacaoModulo;
        private readonly OfiAtendimentoModulo ofiAtendimentoModulo;
        private readonly FatMovimentoCapaModulo fatMovimentoCapaModulo;
        private readonly FatMovimentoDescLivreModulo fatMovimentoDescLivreModulo;
        private readonly FatOperacaoCondicaoModulo fatOperacaoCondicaoModulo;
        private readonly UsuariosModulo usuariosModulo;
        private readonly OfiFormaPagamentoModulo ofiFormaPagamentoModulo;
        private readonly OfiFichaMovimentoModulo ofiFichaMovimentoModulo;
        private readonly FatFrenteCaixaModulo fatFrenteCaixaModulo;
        private readonly FatTipoTransacaoModulo fatTipoTransacaoModulo;
        private readonly IMelveLinDbContext dbContextVar;

        /// <summary>
        /// The parameterless form passes a null context to both the main constructor and the base
        /// class.
        /// </summary>
        public GeraNFEntradaSaidaVeiculoModulo() : this(null) { }

        /// <summary>
        /// The billing and workshop writer modules receive dbContext, while the revenda, cliente,
        /// parametro, usuarios, tipo transacao and FuncoesGerais helpers are created without it, so
        /// their lookups do not get this context.
        /// </summary>
        public GeraNFEntradaSaidaVeiculoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            this.gerRevendaModulo = new GerRevendaModulo();
            this.fatClienteModulo = new FatClienteModulo();
            this.ofiParametroModulo = new OfiParametroModulo();
            this.fatOperacaoModulo = new FatOperacaoModulo(dbContext);
            this.gerOperacaoModulo = new GerOperacaoModulo(dbContext);
            this.ofiAtendimentoModulo = new OfiAtendimentoModulo(dbContext);
            this.fatMovimentoCapaModulo = new FatMovimentoCapaModulo(dbContext);
            this.fatMovimentoDescLivreModulo = new FatMovimentoDescLivreModulo(dbContext);
            this.fatOperacaoCondicaoModulo = new FatOperacaoCondicaoModulo(dbContext);
            this.ofiFormaPagamentoModulo = new OfiFormaPagamentoModulo(dbContext);
            this.ofiFichaMovimentoModulo = new OfiFichaMovimentoModulo(dbContext);
            this.fatFrenteCaixaModulo = new FatFrenteCaixaModulo(dbContext);
            this.funcoesGerais = new FuncoesGerais();
            this.usuariosModulo = new UsuariosModulo();
            this.fatTipoTransacaoModulo = new FatTipoTransacaoModulo();
            this.dbContextVar = dbContext;
        }

        /// <summary>
        /// Gera nota fiscal de entrada/saída de veículos na Oficina.
        /// </summary>
        public void GeraNF(int empresa, int revenda, long contato, int nroOs, int usuario,
            bool nfEntrada, DbTransaction transaction = null, ICacContatoModulo cacContato = null)
        {
            // Returns one row per order: the order's contact links to the attendance and the CRM
            // contact, whose client supplies the delivery state; the chassis links to the
            // follow-up sheet (colour, EAN codes), and model and colour descriptions are read for
            // the order's company.
            string sql = @"Select OA.DEPARTAMENTO Departamento, 
                                  CC.CLIENTE ClienteEmissaoNf, 
                                  OA.CHASSI Chassi, 
                                  OA.PLACA Placa, 
                                  OA.MODELO Modelo,
                                  FC.UF_ENTREGA UfCliente, 
                                  OFS.COR Cor, 
                                  VCR.DES_COR DescricaoCor, 
                                  VMD.DES_MODELO DescricaoModelo,
                                  VMD.POSICAO_FISCAL PosicaoFiscal,
                                  OOS.NRO_OS NroOs,
                                  OOS.VALOR_VEICULO_NFVEIC ValorVeiculo,
                                  OFS.COD_EAN_GTIN CodEanGtin, 
                                  OFS.COD_EAN_TRIB_GTIN CodEanTribGtin
                             from OFI_ATENDIMENTO OA, CAC_CONTATO CC, OFI_ORDEM_SERVICO OOS, FAT_CLIENTE FC,
                                  OFI_FICHA_SEGUIMENTO OFS, VEI_MODELO VMD, VEI_COR VCR
                            where OOS.EMPRESA = :empresa
                              and OOS.REVENDA = :revenda
                              and OOS.NRO_OS  = :nroOs
                              and OA.EMPRESA  = CC.EMPRESA
                              and OA.REVENDA  = CC.REVENDA
                              and OA.CONTATO  = CC.CONTATO
                              and OA.EMPRESA  = OOS.EMPRESA
                              and OA.REVENDA  = OOS.REVENDA
                              and OA.CONTATO  = OOS.CONTATO
                              and FC.CLIENTE  = CC.CLIENTE
                              and OFS.CHASSI  = OA.CHASSI
                              and VMD.EMPRESA = OOS.EMPRESA
                              and VMD.MODELO  = OA.MODELO 
                              and VCR.EMPRESA = OOS.EMPRESA
                              and VCR.COR     = OFS.COR";

            // Obter maps the aliased columns onto the model by name, and the transaction is passed
            // so the read runs inside the caller's transaction when one is given.
            DadosNFEntradaSaidaVeiculoModel dadosNF = this.DbContext.Obter<DadosNFEntradaSaidaVeiculoModel>(sql,
                                                                                                            new { empresa = empresa,
                                                                                                                revenda = revenda,
                                                                                                                nroOs = nroOs }, transaction);

            // The verbatim interpolated string keeps its line breaks and leading spaces, so the
            // item text spans four lines, e.g. "Modelo: 123 - desc", then chassis, plate and "Ref.
            // O.S. Nro.: 1500".
            dadosNF.DescricaoProduto = $@"Modelo: {dadosNF.Modelo} - {dadosNF.DescricaoModelo}
                                          Chassi: {dadosNF.Chassi}
                                           Placa: {dadosNF.Placa}
                                           Ref. O.S. Nro.: {dadosNF.NroOs.ToString()}";
            string ufRevenda = this.gerRevendaModulo.ObterUf(empresa, revenda);
            TipoPessoaEnum tipoPessoa = this.fatClienteModulo.ObterTipoPessoa(dadosNF.ClienteEmissaoNf);
            // An empty delivery state is treated as the dealer's own state, which makes the next
            // check come out false.
            if (dadosNF.UfCliente == "")
            {
                dadosNF.UfCliente = ufRevenda;
            }

            // Customer state SP with dealer state PR sets the flag to true; equal states leave it
            // false.
            bool isESTADUAL = false;
            if (dadosNF.UfCliente != ufRevenda)
            {
                isESTADUAL = true;
            }

            bool isJuridica = false;
            if (tipoPessoa == TipoPessoaEnum.Juridica)
            {
                isJuridica = true;
            }

            // Both parameter sets are loaded whatever nfEntrada is: the comparison below needs
            // both, and the exit path later searches for the entry note by the entry transaction
            // type.
            ImpressaoNFVeiculosOSModel dadosParametrosEntrada = this.ofiParametroModulo.ObterImpressaoNFVeiculosOS(empresa, revenda, true,
                                                                                              isJuridica, isESTADUAL);
            ImpressaoNFVeiculosOSModel dadosParametrosSaida = this.ofiParametroModulo.ObterImpressaoNFVeiculosOS(empresa, revenda, false,
                                                                                             isJuridica, isESTADUAL);

            // The duplicate check and the entry-note lookup both filter on transaction type, so
            // equal entry and exit types stop the method with status 412 before anything is
            // written.
            if (dadosParametrosEntrada.TipoTransacao == dadosParametrosSaida.TipoTransacao)
            {
                throw new BeltaroException("[Erro 2078] Não foi encontrado o número da ordem de serviço para este contato. Não será possível realizar a integração da oficina.", statusCode: 412);
            }

            // The note number defaults to the order number. It is overwritten by the numbering
            // sequence for entries with GeraNumeracaoNfOs "S", or by the contact counter when the
            // mode is not "R".
            dadosNF.NumeroNota = dadosNF.NroOs;
            if (nfEntrada)
            {
                dadosNF.TipoTransacao = dadosParametrosEntrada.TipoTransacao;
                dadosNF.Cfop = dadosParametrosEntrada.CodigoFiscal;
                dadosNF.CodigoTributacao = dadosParametrosEntrada.CodigoTributacao;
                dadosNF.CondicaoPagamento = dadosParametrosEntrada.CondicaoPagamento;
                dadosNF.Observacao = "Entrada do veículo na oficina.";
                // "EV" and "SV" are stored as TipoNFOS in OFI_FICHA_MOVIMENTO, and the exit path
                // looks up the entry row by "EV".
                dadosNF.TipoNfOs = "EV";
                dadosNF.ImprimirNfVeiculoNaOs = dadosParametrosEntrada.ImpressaoNFVeiculosOSBD;
                if (dadosParametrosEntrada.GeraNumeracaoNfOs == "S")
                {
                    // Draws the next NUMERACAO_NFOS value from the sequence for this company and
                    // dealer.
                    dadosNF.NumeroNota = this.funcoesGerais.BuscaProximoNumero(empresa, revenda, "OFI_ATENDIMENTO", "NUMERACAO_NFOS", 1, "", 0);
                }
            }
            else
            {
                dadosNF.TipoTransacao = dadosParametrosSaida.TipoTransacao;
                dadosNF.Cfop = dadosParametrosSaida.CodigoFiscal;
                dadosNF.CodigoTributacao = dadosParametrosSaida.CodigoTributacao;
                dadosNF.CondicaoPagamento = dadosParametrosSaida.CondicaoPagamento;
                dadosNF.Observacao = "Saída do veículo da oficina.";
                dadosNF.TipoNfOs = "SV";
                dadosNF.ImprimirNfVeiculoNaOs = dadosParametrosSaida.ImpressaoNFVeiculosOSBD;
            }

            //Verifica se já não existe nota desta OS
            sql = @"Select FMC.TIPO_TRANSACAO
                      from FAT_MOVIMENTO_DESC_LIVRE FMDL, FAT_MOVIMENTO_CAPA FMC
                     where FMDL.EMPRESA  = :empresa
                       and FMDL.REVENDA  = :revenda
                       and FMDL.NRO_OS_NFESV = :nroOs
                       and FMDL.TIPO_TRANSACAO = :TipoTransacao
                       and FMC.EMPRESA = FMDL.EMPRESA
                       and FMC.REVENDA = FMDL.REVENDA
                       and FMC.NUMERO_NOTA_FISCAL = FMDL.NUMERO_NOTA_FISCAL
                       and FMC.SERIE_NOTA_FISCAL = FMDL.SERIE_NOTA_FISCAL
                       and FMC.TIPO_TRANSACAO = FMDL.TIPO_TRANSACAO
                       and FMC.CONTADOR = FMDL.CONTADOR
                       and FMC.STATUS IN ( 'F', 'A')";

            // Filters on the item's NRO_OS_NFESV, which this method fills with the order number,
            // and on the chosen transaction type, so an existing entry note does not block the
            // exit note; only headers with status F or A count.
            var result = this.DbContext.ObterScalar<string>(sql, new
            {
                empresa = empresa,
                revenda = revenda,
                nroOs = nroOs,
                TipoTransacao = dadosNF.TipoTransacao,
            }, transaction);

            if (result != null) return; //Se contém registros de nota fiscal não deve ser gerada novamente e deve sair do método.
            if (!nfEntrada)
            {
                // Looks for the entry note of the same order and chassis under the entry
                // transaction type. In this class only the "R" branch writes OFI_FICHA_MOVIMENTO
                // rows with TipoNFOS "EV", so an entry issued as a "DL" note is not found here.
                sql = @"Select OFM.NUMERO_NOTA_FISCAL, OFM.SERIE_NOTA_FISCAL, FMC.DTA_ENTRADA_SAIDA
                          from OFI_FICHA_MOVIMENTO OFM, FAT_MOVIMENTO_CAPA FMC
                         where OFM.EMPRESA = :empresa
                           and OFM.REVENDA = :revenda
                           and OFM.TIPO_TRANSACAO = :TipoTransacao
                           and OFM.NRO_OS  = :nroOs
                           and OFM.TIPO_NF_OS = 'EV'
                           and OFM.CHASSI     = :Chassi
                           and FMC.EMPRESA    = OFM.EMPRESA
                           and FMC.REVENDA    = OFM.REVENDA
                           and FMC.NUMERO_NOTA_FISCAL = OFM.NUMERO_NOTA_FISCAL
                           and FMC.SERIE_NOTA_FISCAL  = OFM.SERIE_NOTA_FISCAL
                           and FMC.TIPO_TRANSACAO     = OFM.TIPO_TRANSACAO
                           and FMC.CONTADOR           = OFM.CONTADOR";
                var dadosNotaEntrada = this.DbContext.Obter<DadosNfEntradaModel>(sql, new
                {
                    empresa = empresa,
                    revenda = revenda,
                    TipoTransacao = dadosParametrosEntrada.TipoTransacao,
                    nroOs = nroOs,
                    Chassi = dadosNF.Chassi
                }, transaction);

                // When an entry note is found, its number, series and entry date are appended to
                // the item text; without one the exit note carries only the vehicle lines.
                if (dadosNotaEntrada != null)
                {
                    dadosNF.DescricaoProduto = dadosNF.DescricaoProduto +
                        $@" N.F.DE ENTRADA No. {dadosNotaEntrada.NumeroNotaFiscal.ToString()}
                                                   Série: {dadosNotaEntrada.SerieNotaFiscal}
                                                   De: {dadosNotaEntrada.DataEntradaSaida.ToString()} ";
                }

            }

            // Draws from two separate sequences, one per operation table; both are drawn only
            // after the duplicate check, so a repeated call for an existing note consumes neither.
            int operacao = this.funcoesGerais.BuscaProximoNumero(empresa, revenda, "FAT_OPERACAO", "OPERACAO", 1, "", 0);
            int GerOperacao = this.funcoesGerais.BuscaProximoNumero(empresa, revenda, "GER_OPERACAO", "OPERACAO", 1, "", 0);

            // The FAT_OPERACAO number is reused as the header's Fatoperacao and the payment
            // condition's Operacao; the GER_OPERACAO number goes to the header's Operacao.
            FatOperacaoModel fatOperacaoModel = new FatOperacaoModel()
            {
                Empresa = empresa,
                Revenda = revenda,
                Operacao = operacao,
                DtaOperacao = DateTime.Now.Date
            };

            GerOperacaoModel gerOperacaoModel = new GerOperacaoModel()
            {
                Empresa = empresa,
                Revenda = revenda,
                Operacao = GerOperacao,
                DtaOperacao = DateTime.Now.Date,
                DesOperacao = "N.F.ENT/SAÍDA VEÍCULO OFICINA",
                Usuario = usuario
            };

            this.fatOperacaoModulo.CriaRegistroFatOperacao(fatOperacaoModel, transaction);
            this.gerOperacaoModulo.CriaRegistroGerOperacao(gerOperacaoModel, transaction);

            //Contato 
            var padraoOficina = this.ofiParametroModulo.ObterPadroesNovoContatoOficina(empresa, revenda);

            // The returned contact counter becomes Contato on the note header and payment form
            // and, outside "R" mode, also the note number and the contact of the new attendance
            // and cash-desk rows.
            int contadorContato = cacContato.NovoContato(
                cds: "F", //Classificação do CRM
                cdt: "ENTRADA/SAÍDA VEÍCULOS OFICINA", //Tipo do contato
                emp: "P",
                fim: "E",
                fop: dadosNF.Departamento,
                tpc: padraoOficina.TipoContato ?? 0,
                stp: padraoOficina.SubTipoContato ?? 0,
                usu: usuario,
                ili: usuario,
                cnp: dadosNF.ClienteEmissaoNf,
                fcn: padraoOficina.FormaContato ?? 0,
                orm: padraoOficina.OrigemTrafego ?? 0,
                empresa: empresa,
                revenda: revenda,
                idVisitaPortal: 0,
                parcelas: "0",
                cmp: "",
                pmp: "",
                codFilial: 0,
                tentativas: 0
            );

            BuscaFormularioNotasResult revendaDadosModel;
            // Loads the dealer's note form for entry ('E') or exit ('S'); only its NF-e series is
            // used, and only in "R" mode.
            if (nfEntrada)
            {
                revendaDadosModel = this.gerRevendaModulo.BuscaFormularioNotas(empresa, revenda, 'E', 'L');
            }
            else
            {
                revendaDadosModel = this.gerRevendaModulo.BuscaFormularioNotas(empresa, revenda, 'S', 'L');
            }

            // In "R" mode the note gets the dealer's NF-e series and status 'F', and the vehicle
            // value is also booked as other ICMS value. Any other mode gives series "DL", the
            // contact counter as number, status 'A' and other value 0; e.g. order 1500 with
            // contact counter 9021 yields note 9021, series "DL".
            if (dadosNF.ImprimirNfVeiculoNaOs == "R")
            {
                dadosNF.Serie = revendaDadosModel.SerieNFe;
                dadosNF.StatusNota = 'F';
                dadosNF.ValorOutras = dadosNF.ValorVeiculo;
            }
            else
            {
                dadosNF.Serie = "DL";
                dadosNF.NumeroNota = contadorContato;
                dadosNF.StatusNota = 'A';
                dadosNF.ValorOutras = 0;
            }

            if (dadosNF.ImprimirNfVeiculoNaOs == "R")
            {
                // Stores the final note number on the attendance of the contato argument, not on
                // the contact created above.
                sql = @"update OFI_ATENDIMENTO
                           set NUMERACAO_NFOS = :NumeroNota
                         where EMPRESA = :empresa
                           and REVENDA = :revenda
                           and CONTATO = :contato";
                this.DbContext.Execute(sql, new
                {
                    NumeroNota = dadosNF.NumeroNota,
                    empresa = empresa,
                    revenda = revenda,
                    contato = contato
                }, transaction);
            }

            // The header, item and ficha rows share company, dealer, number, series, transaction
            // type and counter 0, the columns the duplicate check and entry lookup join on.
            // Merchandise and note totals both equal the vehicle value.
            this.fatMovimentoCapaModulo.CriaRegistroFatMovimentoCapa(new FatMovimentoCapaDadosModel()
            {
                Empresa = empresa,
                Revenda = revenda,
                NumeroNotaFiscal = dadosNF.NumeroNota,
                SerieNotaFiscal = dadosNF.Serie,
                TipoTransacao = dadosNF.TipoTransacao,
                Contador = 0,
                DtaEntradaSaida = DateTime.Now.Date,
                DtaDocumento = DateTime.Now.Date,
                Modalidade = 'V',
                Status = dadosNF.StatusNota,
                ViaTransporte = 1,
                Fatoperacao = operacao,
                Caixa = this.usuariosModulo.BuscaCaixaUsuarioRevenda(empresa, revenda, usuario),
                Cliente = dadosNF.ClienteEmissaoNf,
                Departamento = dadosNF.Departamento,
                Operacao = GerOperacao,
                Usuario = usuario,
                Contato = contadorContato,
                Cancelar = 'C',
                TotMercadoria = dadosNF.ValorVeiculo,
                TotNotaFiscal = dadosNF.ValorVeiculo,
                ValOutrosIcms = dadosNF.ValorOutras,
                IntegracaoLivroFiscal = 'S',
                UfCliente = dadosNF.UfCliente
            }, transaction);

            // Writes a single item of quantity 1; NroOsNfesv carries the order number the
            // duplicate check filters on, and ChassiOsNfEntSaiVei keeps the chassis.
            this.fatMovimentoDescLivreModulo.CriaRegistroFatMovimentoDescLivre(new FatMovimentoDescLivreModel()
            {
                Empresa = empresa,
                Revenda = revenda,
                NumeroNotaFiscal = dadosNF.NumeroNota,
                SerieNotaFiscal = dadosNF.Serie,
                TipoTransacao = dadosNF.TipoTransacao,
                Contador = 0,
                Ordem = 1,
                Descricao = dadosNF.DescricaoProduto,
                Quantidade = 1,
                ValTotalNotaItem = dadosNF.ValorVeiculo,
                CodfiscalOperacao = dadosNF.Cfop,
                CodigoTributacao = dadosNF.CodigoTributacao,
                Tipo = 'I',
                IncideIrrf = 'N',
                ValOutros = dadosNF.ValorOutras,
                NroOsNfesv = dadosNF.NroOs,
                PosicaoFiscal = dadosNF.PosicaoFiscal,
                CodEanGtin = dadosNF.CodEanGtin,
                CodEanTribGtin = dadosNF.CodEanTribGtin,
                ChassiOsNfEntSaiVei = dadosNF.Chassi
            }, transaction);

            // Writes one payment condition with counter 1 for the whole vehicle value under the
            // FAT_OPERACAO number.
            this.fatOperacaoCondicaoModulo.CriaRegistroFatOperacaoCondicao(new FatOperacaoCondicaoModel()
            {
                Empresa = empresa,
                Revenda = revenda,
                Operacao = operacao,
                Condicao = dadosNF.CondicaoPagamento,
                Contador = 1,
                ValOperacaoCondicao = dadosNF.ValorVeiculo,
                Caixa = this.usuariosModulo.BuscaCaixaUsuarioRevenda(empresa, revenda, usuario),
            }, transaction);

            // Writes the payment form for the new contact: the full value at 100 percent with 1
            // day.
            this.ofiFormaPagamentoModulo.CriaRegistroOfiFormaPagamento(new OfiFormaPagamentoModel()
            {
                Empresa = empresa,
                Revenda = revenda,
                Contato = contadorContato,
                Contador = 1,
                Condicao = dadosNF.CondicaoPagamento,
                NroDias = 1,
                Valor = dadosNF.ValorVeiculo,
                Percentual = 100
            }, transaction);

            if (dadosNF.ImprimirNfVeiculoNaOs == "R")
            {
                // In "R" mode the note is tied to the order's chassis, and an "EV" row written
                // here is what a later exit call finds to cite the entry note.
                this.ofiFichaMovimentoModulo.Insere(new OfiFichaMovimentoModel()
                {
                    Chassi = dadosNF.Chassi,
                    Empresa = empresa,
                    Revenda = revenda,
                    NumeroNotaFiscal = dadosNF.NumeroNota,
                    SerieNotaFiscal = dadosNF.Serie,
                    Contador = 0,
                    TipoTransacao = dadosNF.TipoTransacao,
                    NroOs = dadosNF.NroOs,
                    Observacao = dadosNF.Observacao,
                    TipoNFOS = dadosNF.TipoNfOs
                }, transaction);
            }
            else
            {
                //Ofi_Atendimento
                this.ofiAtendimentoModulo.InserirOfiAtendimento(new OfiAtendimento()
                {
                    Empresa = empresa,
                    Revenda = revenda,
                    Contato = (long)contadorContato,
                    Origem = 'L',
                    Situacao = 9,
                    Usuario = usuario,
                    BrirazoSolicitacao = 1,
                    ClienteEmissaoNf = dadosNF.ClienteEmissaoNf,
                    ClienteEmissaoNfS = dadosNF.ClienteEmissaoNf,
                    ClienteFaturamento = dadosNF.ClienteEmissaoNf,
                    ClienteFaturamentoS = dadosNF.ClienteEmissaoNf,
                    NumeracaoNfos = 0,
                    DtaAgendamento = DateTime.Now.Date
                }, transaction);

                //Frente de caixa
                MelveLin.DTO.Models.Faturamento.FatFrenteCaixaModel fatFrenteCaixaModel = new()
                {
                    Empresa = empresa,
                    Revenda = revenda,
                    Contato = (long)contadorContato,
                    Origem = 'L',
                    Situacao = 'P',
                    TipoTransacao = dadosNF.TipoTransacao,
                    Caixa = this.usuariosModulo.BuscaCaixaUsuarioRevenda(empresa, revenda, usuario) ?? 0,
                    TipoOperacao = this.fatTipoTransacaoModulo.ObterTipoOperacao(dadosNF.TipoTransacao),
                    TipoOs = "X",
                    Seguradora = 'N',
                    EnviadoSefaz = 'N'
                };
                // Outside "R" mode, the new contact also gets an attendance with NumeracaoNfos 0
                // and situation 9, and a pending ('P') cash-desk entry whose operation type is
                // looked up from the note's transaction type.
                this.fatFrenteCaixaModulo.CriaRegistroFatFrenteCaixa(fatFrenteCaixaModel, transaction);
            }

        }
    }
}
