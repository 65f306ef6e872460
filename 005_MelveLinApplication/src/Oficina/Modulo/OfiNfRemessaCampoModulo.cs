/*
 * Prepares and records a remittance invoice for parts sent out for field service, for one or more
 * romaneio numbers that the queries match against the requisition numbers of service-order parts.
 * ObterDadosRomaneios finds the service order, the reference contact, the summed weights and the
 * invoicing client. Validar checks parameters, the user's cash register, the fiscal-operation
 * mapping, any earlier emission, the attendance type and part situations, then creates a new
 * contact and attendance. Finalizar then writes, inside one database transaction, split payment
 * forms, per-part records, additional invoice data and a cash-front record under the contact it is
 * given. Both Validar and Finalizar get the item total from VerificarValorTotalItens, and every
 * business-rule failure is raised as a BeltaroException with status 412.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Oficina.NfRemessaCampo;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Faturamento.Modulos;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Oficina.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;

namespace MelveLin.Application.Oficina.Modulo
{
    /// <summary>
    /// Each helper module used here is built over this module's DbContext, and transactional steps
    /// pass the transaction from BeginTrasaction to them explicitly.
    /// </summary>
    public class OfiNfRemessaCampoModulo : BaseModulo
    {
        public OfiNfRemessaCampoModulo(IMelveLinDbContext dbContext = null) : base(dbContext)
        {
        }

        /// <summary>
        /// The OS and reference contact come from the first romaneio whose data carries a non-zero
        /// OS. CalcularPesos then requires every romaneio to have rows under that same OS, so
        /// romaneios from different orders fail here with status 412.
        /// </summary>
        public ObterDadosRomaneiosResponseModel ObterDadosRomaneios(int empresa, int revenda, long[] romaneios)
        {
            // Runs before any query, so an empty array never reaches the database.
            ValidarRomaneios(romaneios);

            var pecRomaneioModulo = new PecRomaneioModulo(DbContext);
            var (nroOs, contatoRefOs) = ObterDadosContatoENroOs(empresa, revenda, romaneios, pecRomaneioModulo);

            // Weights are summed in decimal over the romaneio rows, with returns subtracted; the
            // net weight comes back equal to the gross weight.
            var (pesoBruto, pesoEmbalagens, pesoLiquido) = CalcularPesos(empresa, revenda, nroOs, romaneios);

            return new ObterDadosRomaneiosResponseModel
            {
                PesoBruto = pesoBruto,
                PesoLiquido = pesoLiquido,
                PesoEmbalagens = pesoEmbalagens,
                ContatoRefOs = contatoRefOs,
                NroOs = nroOs,
                ClienteEmissaoNf = ObterCodigoClienteEmissaoRomaneio(empresa, revenda, romaneios)
            };
        }

        /// <summary>
        /// Checks run first and throw on the first failure. Only after all pass does the method
        /// create a new contact and an attendance for it, and it returns that contact with the item
        /// total, transaction type, client and cash register. These two writes are made without the
        /// transaction that Finalizar uses.
        /// </summary>
        public ValidarResponseModel Validar(ValidarRequestModel model)
        {
            var ofiParametroModulo = new OfiParametroModulo(DbContext);
            var paramsOfi = ofiParametroModulo.ObterRegistroOfiParametro(new OfiParametroBaseModel()
            {
                Empresa = model.Empresa,
                Revenda = model.Revenda
            });

            // This transaction type drives the tax-code and fiscal-code lookups, the price
            // valuation and the TipoTransacao returned, so nothing can go on without it.
            if (string.IsNullOrEmpty(paramsOfi.TransacaoRemCampo))
            {
                throw new BeltaroException(
                    "É necessário informar uma transação no campo [Tipo de Transação p/Remessa de Peças] do [Atendimento de Campo] da aba [Atendimento] dos parâmetros do módulo de oficina.",
                    null, statusCode: 412);
            }
            // The request user feeds the cash-register lookup, the salesperson lookup, and both
            // the contact and the attendance that are created below.
            var usuario = ContextRequest.ContextUser().ToInt();
            // Runs before the per-item checks, so a user without a cash register is rejected
            // before any part is examined.
            var caixa = ObterCaixaVinculadoAoUsuario(model.Empresa, model.Revenda, usuario);
            var pecParamsDMSModulo = new PecParametrosDMSModulo(DbContext);
            // When true, the per-OS tax code set in the loop below replaces any code worked out
            // before it.
            var exibirCampoNumeroTributacao = pecParamsDMSModulo.UsaMaisDeUmaTributacao(model.Empresa, model.Revenda);
            var revendaModulo = new GerRevendaModulo(DbContext);
            var uf = revendaModulo.ObterUf(model.Empresa, model.Revenda);
            var ofiPecaOSMaistribModulo = new OfiPecaOSMaistribModulo(DbContext);

            // Only parts with no CONTATO_NF_REMESSA yet are checked; if every part already has
            // one, the loop does nothing and no fiscal-code check runs.
            foreach (var removaRomaneio in ListarDadosEstoqueRomaneios(model.Empresa, model.Revenda, model.Romaneios))
            {
                var codigoTributacaoS = removaRomaneio.CodigoTributacaoS;
                // The tax code starts as the item's own output code, is recomputed from the
                // remittance transaction and client when the new reference is off, and is then
                // replaced by the OS-specific code if multiple taxation is on.
                if (!FuncoesGerais.UtilizaNovaRefCTCFOP())
                {
                    codigoTributacaoS =
                        FuncoesGerais.RetornaCodTributacao(
                            model.Empresa,
                            model.Revenda,
                            paramsOfi.TransacaoRemCampo,
                            removaRomaneio.CodigoTributacaoS,
                            model.ClienteEmissaoNf);
                }

                if (exibirCampoNumeroTributacao)
                {
                    codigoTributacaoS =
                        ofiPecaOSMaistribModulo.RetornaCodTributBitribOs(
                            model.Empresa,
                            model.Revenda,
                            removaRomaneio.ItemEstoque,
                            removaRomaneio.NroOs,
                            removaRomaneio.NroSolicitacao,
                            removaRomaneio.NroLancamento,
                            removaRomaneio.Contato);
                }

                // The part, UF, transaction, client and tax code are passed to RetornaCFO with
                // fixed remaining arguments; a result of -1 means no mapping, and the first such
                // part stops validation with its public item code in the message.
                var codigoFiscal = GerRetornaCodigoFiscalDeOperacao.RetornaCFO(model.Empresa, model.Revenda, uf,
                    paramsOfi.TransacaoRemCampo, model.ClienteEmissaoNf, codigoTributacaoS,
                    "P", "", null, 0);

                if (codigoFiscal == -1)
                {
                    throw new BeltaroException(string.Format(
                        "[Erro 2424] Não foi encontrado Mapeamento de Código Fiscal da Operação, para o Código de Tributação deste item: [{0}].",
                        removaRomaneio.ItemEstoquePub), null, statusCode: 412);
                }
            }
            // Stops a second remittance for the same OS and romaneios.
            if (new OfiPecaOSModulo(DbContext).NotaFiscalRemessaEmitida(model.Empresa, model.Revenda, model.NroOs, model.Romaneios))
            {
                throw new BeltaroException("Nota fiscal de remessa já emitida.", null, statusCode: 412);
            }

            var dadosAtendimento = ObterDadosAtendimento(model.Empresa, model.Revenda, model.NroOs);
            // Only a found attendance whose type is not 'E' is rejected; when the join finds no
            // row, the check passes.
            if (dadosAtendimento != null && dadosAtendimento.TipoAtendimento != 'E')
            {
                throw new BeltaroException("A nota fiscal não pode ser emitida. O atendimento não está marcado como externo.", null, statusCode: 412);
            }

            // Any part of these romaneios still in situation 'O' for the OS fails validation, and
            // the message shows its requisition number and public item code.
            var dadosRomaneio = ObterDadosEstoqueRomaneios(model.Empresa, model.Revenda, model.NroOs, model.Romaneios);
            if (dadosRomaneio != null)
            {
                throw new BeltaroException(
                    $"Romaneio [{dadosRomaneio.NroRequisicao}] possui uma peça [{dadosRomaneio.ItemEstoquePub}] que não foi requisitada para atendimento externo.",
                    null, statusCode: 412);
            }

            // Throws when the total, extra charges included, is zero or less, so no contact is
            // created for an empty remittance.
            var valTotalItens = VerificarValorTotalItens(model.Empresa, model.Revenda, model.Romaneios, model.ContatoRefOs, paramsOfi.TransacaoRemCampo);
            var pecParametroModel = new PecParametroModulo(DbContext).ObterRegistroPecParametro(new PecParametroBaseModel()
            {
                Empresa = model.Empresa,
                Revenda = model.Revenda
            });
            var vendedorModulo = new FatVendedorModulo(DbContext);
            // The department comes back through the out parameter and is used for both the contact
            // and the attendance.
            var vendedor = vendedorModulo.BuscaVendedorPorUsuario(model.Empresa, model.Revenda, usuario, out int numeroDepartamento);
            // Missing contact type, subtype and form in the parts parameters become their defaults
            // through GetValueOrDefault instead of failing.
            var numeroContato = new CacContatoModulo(DbContext).NovoContato("F", "REMESSA DE PEÇAS PARA ATENDIMENTO EM CAMPO", "P", "P", numeroDepartamento,
                pecParametroModel.TipoContato.GetValueOrDefault(),
                pecParametroModel.SubTipoContato.GetValueOrDefault(),
                usuario, usuario, model.ClienteEmissaoNf, pecParametroModel.FormaContato.GetValueOrDefault(), pecParametroModel.OrigemTrafego,
                model.Empresa, model.Revenda, 0, "0");

            // The attendance is tied to the new contact with type "R", origin 'P' and situation 0.
            new OfiAtendimentoModulo(DbContext).InserirOfiAtendimento(new OfiAtendimento()
            {
                Empresa = model.Empresa,
                Revenda = model.Revenda,
                Contato = numeroContato,
                Origem = 'P',
                Situacao = 0,
                Departamento = numeroDepartamento,
                Vendedor = vendedor,
                Usuario = usuario,
                BrirazoSolicitacao = 1,
                TipoAtendimento = "R"
            });

            return new ValidarResponseModel()
            {
                Contato = numeroContato,
                VlrItens = valTotalItens,
                TipoTransacao = paramsOfi.TransacaoRemCampo,
                CodCliente = model.ClienteEmissaoNf,
                CaixaUsuarioRevenda = caixa
            };
        }

        /// <summary>
        /// Reads and checks that need no locking run first; the payment split, per-part records,
        /// contact links, additional data and cash-front record are then written in one
        /// transaction. Any exception rolls all of them back and is rethrown unchanged.
        /// </summary>
        public void Finalizar(FinalizarRequestModel model)
        {
            var ofiParametroModulo = new OfiParametroModulo(DbContext);
            var paramsOfi = ofiParametroModulo.ObterRegistroOfiParametro(new OfiParametroBaseModel()
            {
                Empresa = model.Empresa,
                Revenda = model.Revenda
            });
            var usuario = ContextRequest.ContextUser().ToInt();
            var revendaModulo = new GerRevendaModulo(DbContext);
            var uf = revendaModulo.ObterUf(model.Empresa, model.Revenda);

            // Stays 0 when no attendance is found for the OS, and is passed on as such to
            // AtualizaNroAtendimentoExterno.
            var contatoOs = 0L;
            var dadosAtendimento = ObterDadosAtendimento(model.Empresa, model.Revenda, model.NroOs);
            if (dadosAtendimento != null)
            {
                contatoOs = dadosAtendimento.Contato;
            }

            // Computed before the transaction starts and throws when not positive, which also
            // keeps the percentage division below from dividing by zero.
            var valorTotalItens = VerificarValorTotalItens(model.Empresa, model.Revenda, model.Romaneios, model.ContatoRefOs, paramsOfi.TransacaoRemCampo);

            var ofiAtendimentoModulo = new OfiAtendimentoModulo(DbContext);
            var funcoesOficina = new FuncoesGeraisOficinaApplicationModulo(DbContext);

            // The filter becomes Peca_Nova for valuation 'R' or 'M' and stays Preco_Tabela
            // otherwise, the same rule VerificarValorTotalItens applies.
            var tipoValorizacao = new FatTipoTransacaoModulo(DbContext).ObterValorizacao(paramsOfi.TransacaoRemCampo);
            var tipoValorizacaoFiltro = TipoServicoOficinaEnum.Preco_Tabela;
            if (tipoValorizacao == "R" || tipoValorizacao == "M")
            {
                tipoValorizacaoFiltro = TipoServicoOficinaEnum.Peca_Nova;
            }

            // Read outside the transaction, before any of this method's writes.
            var itensPeca = ListarDadosPecasRomaneios(model.Empresa, model.Revenda, model.Romaneios);
            // Every write from here on takes this transaction, so the catch below can undo all of
            // them together.
            var transaction = DbContext.BeginTrasaction();
            try
            {
                // Returns each part's quantity, discount and the substitution flag of its output
                // tax code.
                var detalhesPecaOS = ListartDadosTributacaoPecas(model.Empresa, model.Revenda, model.Romaneios, transaction);

                var valSubstituicao = 0.0;
                if (detalhesPecaOS.IsAny())
                {
                    foreach (var item in detalhesPecaOS)
                    {
                        // Only parts whose tax code is not under substitution add to this sum.
                        // Their price is looked up again rather than read from the OS row, and
                        // their discount is subtracted after rounding, except for valuation 'M'
                        // with the new-part filter, as in VerificarValorTotalItens.
                        if (item.Substituicao == 'N')
                        {
                            var vlrUnit = ((double)funcoesOficina.BuscaPrecoPeca(
                                model.Empresa,
                                model.Revenda,
                                item.ItemEstoque,
                                tipoValorizacaoFiltro,
                                tipoValorizacao,
                                transaction: transaction)).RoundToCNP();
                            vlrUnit = (vlrUnit * item.Quantidade).RoundToCNP() -
                                (tipoValorizacao == "M" && tipoValorizacaoFiltro == TipoServicoOficinaEnum.Peca_Nova ? 0 : item.ValDesconto);
                            valSubstituicao += vlrUnit;
                        }
                    }
                }
                // With a total of 1000 and 250 from the non-substitution parts, the normal share
                // is 25 and the substitution share is 75; with no 'N' parts the normal share is 0
                // and the substitution share is 100.
                var percentualNormal = 0d;
                if (valSubstituicao > 0)
                {
                    percentualNormal = (valSubstituicao * 100) / valorTotalItens;
                }

                var percentualSubstituicao = 100 - percentualNormal;
                // Runs before the part records and adds rows to the payment forms already stored
                // under model.Contato.
                CriarFormaDePagamento(model, valorTotalItens, percentualNormal, percentualSubstituicao, transaction);

                var pecPecaBalcaoModulo = new PecPecaBalcaoModulo(DbContext);

                // One record is written per OS part row in situation 'T'; all three quantity
                // fields take the same quantity.
                foreach (var pecaRomaneio in itensPeca)
                {
                    // Price is looked up inside the transaction with the same filter and valuation
                    // used for the totals.
                    var vlrUnit = funcoesOficina.BuscaPrecoPeca(model.Empresa, model.Revenda, pecaRomaneio.ItemEstoque, tipoValorizacaoFiltro,
                        tipoValorizacao, transaction: transaction);

                    // The filter is Peca_Nova whenever the valuation is 'R' or 'M', so this is
                    // true exactly for valuation 'M'; only then are the OS row's unit price and
                    // discount replaced.
                    if (tipoValorizacao == "M" && tipoValorizacaoFiltro == TipoServicoOficinaEnum.Peca_Nova)
                    {
                        pecaRomaneio.ValDesconto = 0;
                        pecaRomaneio.ValUnitario = vlrUnit;
                    }

                    // ValTotal is quantity times unit price; the discount is stored separately and
                    // not taken off it.
                    pecPecaBalcaoModulo.CriaRegistroPecPecaBalcao(new PecaBalcaoModel()
                    {
                        Empresa = model.Empresa,
                        Revenda = model.Revenda,
                        Usuario = usuario,
                        AtendeBalcao = model.Contato,
                        ItemEstoque = pecaRomaneio.ItemEstoque,
                        QtdeDisponivel = pecaRomaneio.Quantidade,
                        Quantidade = pecaRomaneio.Quantidade,
                        ValDesconto = pecaRomaneio.ValDesconto,
                        ValUnitario = (double)pecaRomaneio.ValUnitario,
                        ValTotal = (pecaRomaneio.Quantidade * (double)pecaRomaneio.ValUnitario),
                        Situacao = 'F',
                        TipoVenda = 'V',
                        QtdeComprometida = pecaRomaneio.Quantidade
                    }, transaction);
                }

                // Links the OS part rows of these romaneios to the new contact.
                new OfiPecaOSModulo(DbContext).AtualizarContatoNfRemessa(model.Empresa, model.Revenda, model.Contato, model.NroOs, model.Romaneios, transaction);

                // Passes contatoOs, which is 0 when no attendance was found for the OS.
                ofiAtendimentoModulo.AtualizaNroAtendimentoExterno(model.Empresa, model.Revenda, model.Contato, contatoOs, model.ClienteEmissaoNf, transaction);

                var fatDadoAdicionalModulo = new FatDadoAdicionalModulo(DbContext);
                // When additional invoice data exists under the reference contact, it is moved to
                // the new contact; otherwise a new row is built with the weights sent by the
                // caller.
                if (fatDadoAdicionalModulo.ObterRegistroFatDadoAdicional(new FatDadoAdicionalBaseModel()
                {
                    Empresa = model.Empresa,
                    Revenda = model.Revenda,
                    Contato = model.ContatoRefOs,
                    Origem = 'P'
                }, transaction) != null)
                {
                    fatDadoAdicionalModulo.AtualizarContato(model.Empresa, model.Revenda, model.ContatoRefOs, 'P',
                        model.Contato, transaction);
                }
                else
                {
                    var pecaPaiModulo = new SelPecaPaiSelectionModulo(DbContext);
                    var indPres = 0;
                    var consFinal = string.Empty;

                    // Fills the presence indicator and final-consumer flag for the reference
                    // contact through the ref parameters.
                    pecaPaiModulo.RetornaIndPresEConsFinal(model.Empresa, model.Revenda, model.ContatoRefOs, ref indPres, ref consFinal, uf, transaction);

                    // ConsumidorFinal takes the first character of consFinal, so the lookup above
                    // must leave a non-empty string; an empty one throws here and rolls the whole
                    // transaction back.
                    fatDadoAdicionalModulo.CriaRegistroFatDadoAdicional(new FatDadoAdicionalModel
                    {
                        Empresa = model.Empresa,
                        Revenda = model.Revenda,
                        Contato = model.Contato,
                        Origem = 'P',
                        FretePorConta = 'S',
                        PesoBruto = (double)model.PesoBruto,
                        PesoLiquido = (double)model.PesoLiquido,
                        PesoTotalEmbalagem = (double)model.PesoEmbalagens,
                        IndicadorPresenca = indPres,
                        ConsumidorFinal = consFinal[0]
                    }, transaction);
                }

                // The cash-front record is pending ('P'), not yet sent ('N'), and tied to the cash
                // register the caller passes in.
                new FatFrenteCaixaModulo(DbContext).CriaRegistroFatFrenteCaixa(new FatFrenteCaixaModel()
                {
                    Empresa = model.Empresa,
                    Revenda = model.Revenda,
                    Contato = model.Contato,
                    Origem = 'P',
                    Situacao = 'P',
                    TipoOs = "X",
                    TipoTransacao = paramsOfi.TransacaoRemCampo,
                    TipoOperacao = 'S',
                    Seguradora = 'N',
                    TipoVenda = 'V',
                    EnviadoSefaz = 'N',
                    Caixa = model.CaixaUsuarioRevenda
                }, transaction);

                // Runs after the data was either moved to or created under model.Contato, and
                // clears what remains under the reference contact.
                fatDadoAdicionalModulo.ExcluiRegistroFatDadoAdicional(model.Empresa, model.Revenda, model.ContatoRefOs, 'P', transaction);

                // Commits only after every write above has succeeded.
                DbContext.CommitTransaction();
            }
            catch (Exception)
            {
                // The bare throw rethrows the original exception with its stack trace once the
                // rollback is done.
                DbContext.RollbackTransaction();
                throw;
            }
        }

        private void ValidarRomaneios(long[] romaneios)
        {
            if (!romaneios.IsAny())
            {
                throw new BeltaroException("Informe ao menos um romaneio.", null, statusCode: 412);
            }
        }

        /// <summary>
        /// Each romaneio must return at least one row, or the method throws naming it. The OS and
        /// contact are taken from the first row of the first romaneio whose OS is non-zero, and
        /// later romaneios only have their existence checked.
        /// </summary>
        private (int NroOs, long ContatoRefOs) ObterDadosContatoENroOs(int empresa, int revenda, long[] romaneios, PecRomaneioModulo pecRomaneioModulo)
        {
            var nroOs = 0;
            var contatoRefOs = 0L;

            foreach (var romaneio in romaneios)
            {
                var dadosRomaneio = pecRomaneioModulo.ObterDadosPorRomaneio(empresa, revenda, romaneio);

                if (!dadosRomaneio.IsAny())
                {
                    throw new BeltaroException($"Romaneio [{romaneio}] não foi encontrado!", null, statusCode: 412);
                }

                // A null OS reads as 0 through GetValueOrDefault, so such a romaneio leaves the OS
                // unset and the next one can supply it.
                if (nroOs == 0)
                {
                    nroOs = dadosRomaneio[0].NroOs.GetValueOrDefault();
                    contatoRefOs = dadosRomaneio[0].Contato;
                }
            }

            // Reached when every romaneio exists but none carries an OS.
            if (nroOs == 0)
            {
                throw new BeltaroException("Nenhuma OS encontrada!", null, statusCode: 412);
            }

            return (NroOs: nroOs, ContatoRefOs: contatoRefOs);
        }

        /// <summary>
        /// For each romaneio, its rows under the OS, plus rows of romaneios holding a 'D' row for
        /// the same item, are folded into the running totals one item at a time.
        /// </summary>
        private (decimal PesoBruto, decimal PesoEmbalagens, decimal PesoLiquido) CalcularPesos(int empresa,
            int revenda, int nroOs, long[] romaneios)
        {
            var pesoBruto = (decimal)0;
            var pesoEmbalagens = (decimal)0;
            var pesoLiquido = (decimal)0;

            foreach (var romaneio in romaneios)
            {
                var dadosItemRomaneios = ListarRomaneiosPorOs(empresa, revenda, nroOs, romaneio);

                // An empty result means the romaneio has no rows under this OS.
                if (!dadosItemRomaneios.IsAny())
                {
                    throw new BeltaroException($"Romaneio [{romaneio}] não pertence a O.S. [{nroOs}]!", null, statusCode: 412);
                }

                foreach (var item in dadosItemRomaneios)
                {
                    pesoBruto = CalcularPesoBruto(item, pesoBruto);
                    pesoEmbalagens = CalcularPesoEmbalagens(item, pesoEmbalagens);
                    // Net weight is overwritten with the gross weight after each item, so both
                    // come back equal.
                    pesoLiquido = pesoBruto;
                }
            }

            return (PesoBruto: pesoBruto, PesoEmbalagens: pesoEmbalagens, PesoLiquido: pesoLiquido);
        }

        /// <summary>
        /// Direction 'R' adds quantity times item weight and 'D' subtracts it; for example 4 units
        /// of 2.5 add 10 or take 10 away, and any other direction leaves the sum unchanged.
        /// </summary>
        private decimal CalcularPesoBruto(PesquisaRomaneioModel item, decimal pesoBruto)
        {
            if (item.Direcao == 'R')
            {
                pesoBruto += (decimal)item.Quantidade * item.PesoItem;
            }
            else if (item.Direcao == 'D')
            {
                pesoBruto -= (decimal)item.Quantidade * item.PesoItem;
            }

            return pesoBruto;
        }

        private decimal CalcularPesoEmbalagens(PesquisaRomaneioModel item, decimal pesoEmbalagens)
        {
            // The package quantity is truncated to int for this test, so a value below 1 is
            // treated as no package quantity. In that case one package weight is counted only when
            // a positive package weight exists.
            if ((int)item.QtdEmbalagem == 0)
            {
                if (item.PesoEmbalagem > 0)
                {
                    pesoEmbalagens = AjustarPesoEmbalagens(item, pesoEmbalagens);
                }
            }
            else
            {
                pesoEmbalagens = AjustarPesoEmbalagensComQtd(item, pesoEmbalagens);
            }

            return pesoEmbalagens;
        }

        /// <summary>
        /// Counts a single package, whatever the quantity, adding for 'R' and subtracting for 'D';
        /// a missing package weight counts as 0.
        /// </summary>
        private decimal AjustarPesoEmbalagens(PesquisaRomaneioModel item, decimal pesoEmbalagens)
        {
            if (item.Direcao == 'R')
            {
                pesoEmbalagens += (decimal)item.PesoEmbalagem.GetValueOrDefault();
            }
            else if (item.Direcao == 'D')
            {
                pesoEmbalagens -= (decimal)item.PesoEmbalagem.GetValueOrDefault();
            }

            return pesoEmbalagens;
        }

        private decimal AjustarPesoEmbalagensComQtd(PesquisaRomaneioModel item, decimal pesoEmbalagens)
        {
            // Fewer units than one package holds still count as exactly one package.
            if (item.Quantidade < item.QtdEmbalagem)
            {
                pesoEmbalagens = AjustarPesoEmbalagens(item, pesoEmbalagens);
            }
            else if (item.Direcao == 'R')
            {
                // Packages are the quotient rounded up by Math.Ceiling, so 25 units at 10 per
                // package give 3 packages, and with a package weight of 0.5 that adds 1.5.
                pesoEmbalagens += (decimal)(Math.Ceiling(item.Quantidade / item.QtdEmbalagem) * item.PesoEmbalagem.GetValueOrDefault());
            }
            else if (item.Direcao == 'D')
            {
                pesoEmbalagens -= (decimal)(Math.Ceiling(item.Quantidade / item.QtdEmbalagem) * item.PesoEmbalagem.GetValueOrDefault());
            }

            return pesoEmbalagens;
        }

        /// <summary>
        /// Returns item rows of the OS with their weight and package data from the stock item.
        /// </summary>
        private IList<PesquisaRomaneioModel> ListarRomaneiosPorOs(int empresa, int revenda, int nroOs, long romaneio)
        {
            // Besides the requested romaneio, rows of any romaneio that has a 'D' row for the same
            // item in the same OS are also returned, so returns appear in the weight sums.
            var sql = @"SELECT R.ROMANEIO Romaneio, 
                                 R.QUANTIDADE Quantidade, 
                                 R.DIRECAO Direcao, 
                                 E.PESO_ITEM PesoItem,
                                 E.PESO_EMBALAGEM PesoEmbalagem, 
                                 E.QTD_EMBALAGEM QtdEmbalagem
                            FROM PEC_ROMANEIO R, PEC_ITEM_ESTOQUE E 
                           WHERE E.EMPRESA = R.EMPRESA
                             AND E.ITEM_ESTOQUE = R.ITEM_ESTOQUE
                             AND R.EMPRESA = :empresa
                             AND R.REVENDA = :revenda
                             AND R.NRO_OS = :nroOs
                             AND (R.ROMANEIO = :romaneio 
                                 OR R.ROMANEIO IN (SELECT DISTINCT R2.ROMANEIO 
                                                     FROM PEC_ROMANEIO R2 
                                                    WHERE R2.EMPRESA = R.EMPRESA 
                                                      AND R2.REVENDA = R.REVENDA 
                                                      AND R2.NRO_OS = R.NRO_OS 
                                                      AND R2.ITEM_ESTOQUE = R.ITEM_ESTOQUE 
                                                      AND R2.DIRECAO = 'D'))";


            return DbContext.ObterLista<PesquisaRomaneioModel>(sql, new
            {
                empresa,
                revenda,
                nroOs,
                romaneio
            });
        }

        /// <summary>
        /// The romaneio numbers are matched against OS part requisition numbers and followed
        /// through the OS to its attendance. GROUP BY makes each distinct client appear once.
        /// </summary>
        private int? ObterCodigoClienteEmissaoRomaneio(int empresa, int revenda, long[] romaneios)
        {
            var sql = @"SELECT ATE.CLIENTE_EMISSAO_NF
                            FROM OFI_PECA_OS POS, OFI_ORDEM_SERVICO OS, OFI_ATENDIMENTO ATE
                           WHERE POS.EMPRESA = :empresa
                             AND POS.REVENDA = :revenda
                             AND POS.NRO_REQUISICAO IN :romaneios
                             AND OS.EMPRESA = POS.EMPRESA
                             AND OS.REVENDA = POS.REVENDA
                             AND OS.NRO_OS = POS.NRO_OS
                             AND ATE.EMPRESA = OS.EMPRESA
                             AND ATE.REVENDA = OS.REVENDA
                             AND ATE.CONTATO = OS.CONTATO
                        GROUP BY ATE.CLIENTE_EMISSAO_NF";

            return DbContext.ObterScalar<int?>(sql, new
            {
                empresa,
                revenda,
                romaneios
            });
        }

        /// <summary>
        /// Throws status 412 when the user has no cash register for this company and dealer;
        /// otherwise returns its number.
        /// </summary>
        private int ObterCaixaVinculadoAoUsuario(int empresa, int revenda, int usuario)
        {
            var caixa = new UsuariosModulo().BuscaCaixaUsuarioRevenda(empresa, revenda, usuario);
            if (!caixa.HasValue)
            {
                throw new BeltaroException("[Erro 2066] Usuário não possui caixa vinculado. Vincule um caixa para o usuário em Configuração - Cadastros - Menus/Usuários - Usuários e Permissões, aba [Acesso Menus], campo [Caixa].", null, statusCode: 412);
            }
            return caixa.GetValueOrDefault();
        }

        /// <summary>
        /// For each payment form already stored under the contact, adds up to two rows: one with
        /// origin 'N' for the normal share and one with origin 'T' for the substitution share. A
        /// share of 0 adds no row, and with no stored forms nothing is written.
        /// </summary>
        private void CriarFormaDePagamento(FinalizarRequestModel model, double valorItens, double percentualNormal, double percentualSubstituicao, IDbTransaction transaction)
        {
            var modOfiFormaPagamento = new OfiFormaPagamentoModulo(DbContext);
            // The list is read once before the inserts, so rows added below are not looped over
            // again.
            var formasPagamento = modOfiFormaPagamento.ObterListaOfiFormaPagamento(model.Empresa, model.Revenda, model.Contato, dbTransaction: (DbTransaction)transaction);
            if (formasPagamento.IsAny())
            {
                foreach (var itemFormaPagto in formasPagamento)
                {
                    if (percentualNormal > 0)
                    {
                        // The counter is looked up again inside the transaction before each
                        // insert.
                        var contador = modOfiFormaPagamento.BuscaContador(0, model.Empresa, model.Revenda, model.Contato,
                            itemFormaPagto.Condicao, itemFormaPagto.NroDias, dbTransaction: (DbTransaction)transaction);
                        // The amount is a share of the whole item total, not of the form's own
                        // value; with 1000 and 25 percent it is 250, and each listed form gets
                        // that full share.
                        var valor = (valorItens * (percentualNormal / 100)).RoundToCNP();

                        modOfiFormaPagamento.CriaRegistroOfiFormaPagamento(new OfiFormaPagamentoModel()
                        {
                            Empresa = model.Empresa,
                            Revenda = model.Revenda,
                            Contato = model.Contato,
                            Contador = contador,
                            Condicao = itemFormaPagto.Condicao,
                            NroDias = itemFormaPagto.NroDias,
                            Valor = (decimal)valor,
                            Percentual = percentualNormal,
                            Titulo = itemFormaPagto.Titulo,
                            Duplicata = itemFormaPagto.Duplicata,
                            Ordem = itemFormaPagto.Ordem,
                            RevendaTitulo = itemFormaPagto.RevendaTitulo,
                            Origem = 'N'
                        }, transaction);
                    }

                    if (percentualSubstituicao > 0)
                    {
                        var contador = modOfiFormaPagamento.BuscaContador(0, model.Empresa, model.Revenda, model.Contato,
                            itemFormaPagto.Condicao, itemFormaPagto.NroDias, dbTransaction: (DbTransaction)transaction);
                        // Rounded separately from the normal share, so with 1000 at 75 percent
                        // this is 750.
                        var valor = (valorItens * (percentualSubstituicao / 100)).RoundToCNP();

                        modOfiFormaPagamento.CriaRegistroOfiFormaPagamento(new OfiFormaPagamentoModel()
                        {
                            Empresa = model.Empresa,
                            Revenda = model.Revenda,
                            Contato = model.Contato,
                            Contador = contador,
                            Condicao = itemFormaPagto.Condicao,
                            NroDias = itemFormaPagto.NroDias,
                            Valor = (decimal)valor,
                            Percentual = percentualSubstituicao,
                            Titulo = itemFormaPagto.Titulo,
                            Duplicata = itemFormaPagto.Duplicata,
                            Ordem = itemFormaPagto.Ordem,
                            RevendaTitulo = itemFormaPagto.RevendaTitulo,
                            Origem = 'T'
                        }, transaction);
                    }
                }
            }
        }

        /// <summary>
        /// Sums, per part in situation 'T', the looked-up unit price rounded and then multiplied by
        /// quantity, rounded again, minus the row's discount except under valuation 'M'. It then
        /// adds financial charges, freight and insurance from the additional data of the reference
        /// contact, and throws status 412 unless the result is positive.
        /// </summary>
        private double VerificarValorTotalItens(int empresa, int revenda, long[] romaneios, long contatoRefOs, string tipoTransacao)
        {
            var tipoValorizacao = new FatTipoTransacaoModulo(DbContext).ObterValorizacao(tipoTransacao);
            var tipoValorizacaoFiltro = TipoServicoOficinaEnum.Preco_Tabela;
            if (tipoValorizacao == "R" || tipoValorizacao == "M")
            {
                tipoValorizacaoFiltro = TipoServicoOficinaEnum.Peca_Nova;
            }
            var itensPeca = ListarDadosPecasRomaneios(empresa, revenda, romaneios);
            // Only a null list is rejected; an empty list leaves the total at just the extra
            // charges.
            if (itensPeca == null)
            {
                throw new BeltaroException("Não foram encontrados dados para emissão da nota fiscal.", null, statusCode: 412);
            }

            var funcoesOficina = new FuncoesGeraisOficinaApplicationModulo(DbContext);
            var total = (double)0;
            foreach (var itemPeca in itensPeca)
            {
                // The price is looked up for each part rather than read from the OS row's unit
                // price.
                var vlrUnit = ((double)funcoesOficina.BuscaPrecoPeca(empresa, revenda, itemPeca.ItemEstoque, tipoValorizacaoFiltro, tipoValorizacao)).RoundToCNP();
                // Matches valuation 'M' alone, since 'M' always sets the Peca_Nova filter; for
                // example unit 10 and quantity 3 give 30 here, or 25 elsewhere when the discount
                // is 5.
                if (tipoValorizacao == "M" && tipoValorizacaoFiltro == TipoServicoOficinaEnum.Peca_Nova)
                {
                    vlrUnit = (vlrUnit * itemPeca.Quantidade).RoundToCNP();
                }
                else
                {
                    vlrUnit = (vlrUnit * itemPeca.Quantidade).RoundToCNP() - itemPeca.ValDesconto;
                }
                total += vlrUnit;
            }

            var fatDadoAdicionalModulo = new FatDadoAdicionalModulo(DbContext);
            // Read without a transaction, so Finalizar's uncommitted writes are not part of this
            // read.
            var fatDadoAdicional = fatDadoAdicionalModulo.ObterRegistroFatDadoAdicional(new FatDadoAdicionalBaseModel()
            {
                Empresa = empresa,
                Revenda = revenda,
                Contato = contatoRefOs,
                Origem = 'P'
            });

            double valorAdicional = 0;
            if (fatDadoAdicional != null)
            {
                // Missing charge, freight or insurance values count as 0.
                valorAdicional =
                    (double)(fatDadoAdicional.ValEncargosFinanceiros.GetValueOrDefault(0) +
                             fatDadoAdicional.ValFrete.GetValueOrDefault(0) + fatDadoAdicional.ValSeguro.GetValueOrDefault(0));
            }

            total += valorAdicional;

            // A total of 0 or less stops both Validar and Finalizar before they write anything.
            if (total <= 0)
            {
                throw new BeltaroException("Valor total dos itens é igual a zero.", null, statusCode: 412);
            }

            return total;
        }

        /// <summary>
        /// Returns quantity, discount and item for OS parts in situation 'T', with the substitution
        /// flag of the item's output tax code. It runs on the given transaction when one is passed.
        /// </summary>
        private IList<DadosTributacaoPecasModel> ListartDadosTributacaoPecas(int empresa, int revenda, long[] romaneios, IDbTransaction transaction = null)
        {
            var sql = @"SELECT OPS.QUANTIDADE Quantidade,
                                 OPS.VAL_DESCONTO ValDesconto,
                                 OPS.ITEM_ESTOQUE ItemEstoque,
                                 GCT.SUBSTITUICAO Substituicao
                            FROM OFI_PECA_OS OPS,                                    
                                 PEC_ITEM_ESTOQUE PIE,                                 
                                 GER_CODIGO_TRIBUTACAO GCT                             
                           WHERE OPS.EMPRESA = PIE.EMPRESA                            
                             AND OPS.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE                  
                             AND GCT.EMPRESA = PIE.EMPRESA                            
                             AND GCT.CODIGO_TRIBUTACAO = PIE.CODIGO_TRIBUTACAO_S      
                             AND OPS.EMPRESA = :empresa
                             AND OPS.REVENDA = :revenda
                             AND OPS.NRO_REQUISICAO IN :romaneios
                             AND OPS.SITUACAO = 'T'";

            return DbContext.ObterLista<DadosTributacaoPecasModel>(sql, new
            {
                empresa,
                revenda,
                romaneios
            }, transaction);
        }

        /// <summary>
        /// Returns one OS part of these romaneios still in situation 'O', with its public item code
        /// and requisition number, or null when there is none. Validar treats any result as a
        /// failure.
        /// </summary>
        private DadosPecasEstoqueRomaneiosModel ObterDadosEstoqueRomaneios(int empresa, int revenda, int nroOs, long[] romaneios)
        {
            var sql = @"SELECT CAST(IE.ITEM_ESTOQUE_PUB AS VARCHAR (20)) ItemEstoquePub, 
                                 CAST(POS.NRO_REQUISICAO AS NUMERIC(5)) NroRequisicao,
                                 CAST(POS.QUANTIDADE AS NUMERIC(7,2)) Quantidade 
                            FROM OFI_PECA_OS POS, PEC_ITEM_ESTOQUE IE 
                           WHERE POS.EMPRESA = :empresa
                             AND POS.REVENDA = :revenda
                             AND POS.NRO_OS = :nroOs
                             AND POS.NRO_REQUISICAO IN :romaneios
                             AND POS.SITUACAO = 'O'
                             AND IE.EMPRESA = POS.EMPRESA 
                             AND IE.ITEM_ESTOQUE = POS.ITEM_ESTOQUE";

            return DbContext.Obter<DadosPecasEstoqueRomaneiosModel>(sql, new
            {
                empresa,
                revenda,
                nroOs,
                romaneios
            });
        }

        /// <summary>
        /// Lists OS parts in situation 'T' for the given requisition numbers, with no OS filter,
        /// carrying the OS row's unit price and discount and the public item code.
        /// </summary>
        private IList<DadosPecasRomaneiosModel> ListarDadosPecasRomaneios(int empresa, int revenda, long[] romaneios)
        {
            var sql = @"SELECT POS.QUANTIDADE Quantidade, 
                                 POS.VAL_DESCONTO ValDesconto,
                                 POS.ITEM_ESTOQUE ItemEstoque,
                                 POS.VAL_UNITARIO ValUnitario,
                                 PIE.ITEM_ESTOQUE_PUB ItemEstoquePub 
                            FROM OFI_PECA_OS POS INNER JOIN PEC_ITEM_ESTOQUE PIE
                              ON POS.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE
                             AND POS.EMPRESA = PIE.EMPRESA 
                           WHERE POS.EMPRESA = :empresa
                             AND POS.REVENDA = :revenda
                             AND POS.NRO_REQUISICAO IN :romaneios
                             AND POS.SITUACAO = 'T'";

            return DbContext.ObterLista<DadosPecasRomaneiosModel>(sql, new
            {
                empresa,
                revenda,
                romaneios
            });
        }

        /// <summary>
        /// Lists OS parts of these requisitions not yet linked to a remittance contact, with the
        /// item's output tax code and the OS keys that the per-OS tax code lookup needs.
        /// </summary>
        private IList<DadosEstoqueRomaneiosModel> ListarDadosEstoqueRomaneios(int empresa, int revenda, long[] romaneios)
        {
            var sql = @"SELECT PIE.CODIGO_TRIBUTACAO_S CodigoTributacaoS, 
                                 PIE.ITEM_ESTOQUE_PUB ItemEstoquePub, 
                                 OPO.CONTATO Contato, 
                                 OPO.NRO_SOLICITACAO NroSolicitacao, 
                                 OPO.NRO_LANCAMENTO NroLancamento, 
                                 OPO.NRO_OS NroOs, 
                                 OPO.ITEM_ESTOQUE ItemEstoque
                            FROM OFI_PECA_OS OPO, PEC_ITEM_ESTOQUE PIE
                           WHERE OPO.EMPRESA = :empresa
                             AND OPO.REVENDA = :revenda
                             AND OPO.NRO_REQUISICAO IN :romaneios
                             AND OPO.CONTATO_NF_REMESSA IS NULL
                             AND PIE.EMPRESA = OPO.EMPRESA
                             AND PIE.ITEM_ESTOQUE = OPO.ITEM_ESTOQUE";

            return DbContext.ObterLista<DadosEstoqueRomaneiosModel>(sql, new
            {
                empresa,
                revenda,
                romaneios
            });
        }

        /// <summary>
        /// Returns the contact, attendance type and part price policy for the OS. A row is returned
        /// only when the OS, its attendance and its solicitation all exist for the OS contact, and
        /// null otherwise.
        /// </summary>
        private DadosAtendimentoModel ObterDadosAtendimento(int empresa, int revenda, int nroOs)
        {
            var sql = @"SELECT ATE.CONTATO Contato, 
                                 ATE.TIPO_ATENDIMENTO TipoAtendimento, 
                                 OFI.POLITICA_PRECO_PECA PoliticaPrecoPeca
                            FROM OFI_ORDEM_SERVICO OS, OFI_ATENDIMENTO ATE, OFI_SOLICITACAO OFI
                           WHERE OS.EMPRESA = :empresa
                             AND OS.REVENDA = :revenda
                             AND OS.NRO_OS = :nroOs
                             AND ATE.EMPRESA = OS.EMPRESA
                             AND ATE.REVENDA = OS.REVENDA
                             AND ATE.CONTATO = OS.CONTATO
                             AND OFI.EMPRESA = OS.EMPRESA
                             AND OFI.REVENDA = OS.REVENDA
                             AND OFI.CONTATO = OS.CONTATO";

            return DbContext.Obter<DadosAtendimentoModel>(sql, new
            {
                empresa,
                revenda,
                nroOs
            });
        }
    }
}
