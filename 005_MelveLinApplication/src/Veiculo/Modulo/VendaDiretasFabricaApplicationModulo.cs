/*
 * Records the emission of a direct factory sale for a vehicle inside one database transaction. It
 * validates the request and rejects it with status 412 when fields are missing, the invoice number
 * is already linked to a chassi, the chassi is already in stock without permission 128, or a
 * required bank slip is absent. It then closes the CRM contact and adds a follow-up, and writes
 * the vehicle's service record, optionals, client-seller link, owner records, stock vehicle,
 * proposal, factory order and billing operation. It can also settle advance payments and ends by
 * rebuilding the costing history. Every sub-module shares the base DbContext, and each write
 * receives the same transaction, so all steps commit or roll back together when this method owns
 * the transaction.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Financeiro.Compartilhado.Modulo;
using System;
using MelveLin.Financeiro.Modulos;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using System.Collections.Generic;
using System.Data;
using MelveLin.VeiculoCompartilhado.Modulo;
using VeiModeloModulo = MelveLin.Veiculo.Modulo.VeiModeloModulo;
using FinTituloModulo = MelveLin.Financeiro.Compartilhado.Modulo.FinTituloModulo;
using MelveLin.Oficina.Modulo;
using MelveLin.DTO.Models.Veiculo;

namespace MelveLin.Application.Veiculo.Modulo
{
    /// <summary>
    /// Application-level coordinator with a single entry point, RealizaEmissao, that drives the
    /// sub-modules below in a fixed order.
    /// </summary>
    public class VendaDiretasFabricaApplicationModulo : BaseModulo
    {
        #region [ Instancias des - módulos ]
        /// <summary>
        /// Each sub-module is built once in the constructor from the base DbContext, so all reads
        /// and writes share one context and can join the same transaction.
        /// </summary>
        private readonly VeiVeiculoModulo veiVeiculoModulo;
        private readonly VeiPropostaModulo veiPropostaModulo;
        private readonly CacContatoModulo cacContatoModulo;
        private readonly CacProvidenciaModulo cacProvidenciaModulo;
        private readonly OfiFichaSeguimentoModulo fichaSeguimentoModulo;
        private readonly OfiFichaOpcionalModulo ofiFichaOpcionalModulo;
        private readonly FatClienteVendedorModulo fatClienteVendedorModulo;
        private readonly OfiFichaProprietarioModulo ofiFichaProprietarioModulo;
        private readonly OfiFichaSeguimentoVeiculoModulo ofiFichaSegmentoVeiculo;
        private readonly FatOperacaoModulo fatOperacaoModulo;
        private readonly VeiPedidoModulo veiPedidoModulo;
        private readonly VeiParametroModulo veiParametroModulo;
        private readonly VeiModeloModulo veiModeloModulo;
        private readonly GerPortariaModulo gerPortariaModulo;
        private readonly FinTituloModulo finTituloModulo;
        private readonly FinTituloPagamentoModulo finTituloPagamentoModulo;
        private readonly VeiVeiculoCusteioHistoricoModulo veiVeiculoCusteioHistoricoModulo;
        private readonly VeiPagamentoModulo veiPagamentoModulo;
        /// <summary>
        /// General helper used for the permission check on function 128, the change log of the
        /// service record, and the next number of the billing operation.
        /// </summary>
        private readonly FuncoesGerais FuncGer;

        #endregion [ Instancias des - módulos ]

        #region C'Tor

        /// <summary>
        /// Delegates to the other constructor with a null context, so the sub-modules are built
        /// from whatever DbContext the base exposes.
        /// </summary>
        public VendaDiretasFabricaApplicationModulo() : this(null) { }

        /// <summary>
        /// The sub-modules receive the base's DbContext property rather than the raw parameter, so
        /// they use the same context the base holds.
        /// </summary>
        public VendaDiretasFabricaApplicationModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            veiVeiculoModulo = new VeiVeiculoModulo(DbContext);
            veiPropostaModulo = new VeiPropostaModulo(DbContext);
            cacContatoModulo = new CacContatoModulo(DbContext);
            cacProvidenciaModulo = new CacProvidenciaModulo(DbContext);
            fichaSeguimentoModulo = new OfiFichaSeguimentoModulo(DbContext);
            ofiFichaOpcionalModulo = new OfiFichaOpcionalModulo(DbContext);
            fatClienteVendedorModulo = new FatClienteVendedorModulo(DbContext);
            ofiFichaProprietarioModulo = new OfiFichaProprietarioModulo(DbContext);
            ofiFichaSegmentoVeiculo = new OfiFichaSeguimentoVeiculoModulo(DbContext);
            fatOperacaoModulo = new FatOperacaoModulo(DbContext);
            veiPedidoModulo = new VeiPedidoModulo(DbContext, null);
            veiParametroModulo = new VeiParametroModulo(DbContext);
            veiModeloModulo = new VeiModeloModulo(DbContext);
            gerPortariaModulo = new GerPortariaModulo(DbContext);
            veiVeiculoCusteioHistoricoModulo = new VeiVeiculoCusteioHistoricoModulo(DbContext);
            finTituloModulo = new FinTituloModulo(DbContext);
            finTituloPagamentoModulo = new FinTituloPagamentoModulo(DbContext);
            veiPagamentoModulo = new VeiPagamentoModulo(DbContext);
            FuncGer = new FuncoesGerais(DbContext);
        }
        #endregion

        #region Realiza Emissão
        /// <summary>
        /// Needs model.header, NotificacaoCredito, Veiculo, Descricao, Opcionais and
        /// OutrasInformacoes to be non-null, because each is read without a null check. When the
        /// caller passes a transaction, this method joins it and leaves the commit or rollback to
        /// the caller.
        /// </summary>
        public void RealizaEmissao(RealizarEmissaoModel model, IDbTransaction transacao = null)
        {
            var criaTransacao = false;

            // Ownership rule: only a transaction opened here is committed or rolled back here.
            if (transacao == null)
            {
                criaTransacao = true;
                transacao = DbContext.IniciaTransacao();
            }
            try
            {
                // Each missing field appends its label followed by ", ", so the message later
                // trims the last two characters. For example, a missing series and chassi give
                // "Serie, Chassi, ", which becomes "Serie, Chassi".
                string camposVazios = "";
                // The revenue parameters are read first because three of their flags change the
                // rules below: KmMediaProposta, BaixarAdiantamentoVd and BloqVendadiretaSemBoleto.
                var veiParametroGeral = veiParametroModulo.ObterVeiParametro(model.header.Empresa, model.header.Revenda, transacao);
                var baixarAdiantamentoVd = false;

                if(model.NotificacaoCredito.Fornecedor == null)
                {
                    camposVazios += "Fornecedor, ";
                }
                if (model.NotificacaoCredito.NotaFiscal == null)
                {
                    camposVazios += "Nota Fiscal, ";
                }
                if(string.IsNullOrEmpty(model.NotificacaoCredito.SerieNf))
                {
                    camposVazios += "Serie, ";
                }
                // For an empty nullable value, ToString yields an empty string, so this test
                // catches a missing date. The same idea is used for the entry and sale dates.
                if(string.IsNullOrEmpty(model.NotificacaoCredito.DtaDocumento.ToString()))
                {
                    camposVazios += "Data documento, ";
                }
                if(string.IsNullOrEmpty(model.Veiculo.Chassi))
                {
                    camposVazios += "Chassi, ";
                }
                // The average km is required only when the parameter is "S". A null KmMedia is not
                // equal to 0, so it passes this check and is turned into 0 further down.
                if (veiParametroGeral.KmMediaProposta.ToString() == "S" && model.Veiculo.KmMedia == 0)
                {
                    camposVazios += "Km Média, ";
                }
                // A department code of 0 counts as not filled in.
                if (model.Veiculo.Departamento == 0)
                {
                    camposVazios += "Departamento, ";
                }
                if(string.IsNullOrEmpty(model.Veiculo.TipoComercializacao))
                {
                    camposVazios += "Tipo de Comercialização, ";
                }
                if(string.IsNullOrEmpty(model.Veiculo.DtaEntrada.ToString()))
                {
                    camposVazios += "Data Entrada, ";
                }
                if (string.IsNullOrEmpty(model.Veiculo.DtaVenda.ToString()))
                {
                    camposVazios += "Data Venda, ";
                }
                if (model.Veiculo.TributaFrete == null)
                {
                    camposVazios += "Tributação Frete, ";
                }
                if (model.Veiculo.TributaOpcionais == null)
                {
                    camposVazios += "Tributação Opcionais, ";
                }
                if (model.Veiculo.TributaSeguro == null)
                {
                    camposVazios += "Tributação Seguro, ";
                }
                if (model.Veiculo.TributaVeiculo == null)
                {
                    camposVazios += "Tributação Veiculo, ";
                }
                if(string.IsNullOrEmpty(model.Descricao.Descricao))
                {
                    camposVazios += "Descrição, ";
                }
                if(string.IsNullOrEmpty(model.NotificacaoCredito.ModeloNFVendaDireta))
                {
                    camposVazios += "Modelo NF(uso nos Livros Fiscais), ";
                }
                if (!string.IsNullOrEmpty(camposVazios))
                {
                    // All missing fields are reported together in one exception with status 412,
                    // before any write happens.
                    throw new BeltaroException($"Verificar os seguintes campos: {camposVazios.Substring(0, camposVazios.Length - 2)}", null, 412);
                }
                // Null km is normalised to 0 only after validation, so the later writes always see
                // a number.
                if(model.Veiculo.KmMedia == null)
                {
                    model.Veiculo.KmMedia = 0;
                }


                #region Mensagem para ELorneren
                // The validation above already requires the chassi, the invoice and the series, so
                // this check runs on every call that gets this far.
                if (!string.IsNullOrEmpty(model.Veiculo.Chassi) && model.NotificacaoCredito.NotaFiscal != null && !string.IsNullOrEmpty(model.NotificacaoCredito.SerieNf))
                {
                    // The casts are safe because both the invoice and the supplier were required
                    // above. A non-empty chassi returned for the same invoice number, series and
                    // supplier means the invoice is already registered.
                    if (!string.IsNullOrEmpty(veiVeiculoModulo.ObterChassiPorNotaFiscalEFornecedor((int)model.NotificacaoCredito.NotaFiscal, model.NotificacaoCredito.SerieNf, (int)model.NotificacaoCredito.Fornecedor, transacao)))
                    {
                        throw new BeltaroException("[Erro 2602] Já existe uma nota fiscal com o mesmo número cadastrada para o chassi.", null, 412);
                    }
                }
                #endregion

                #region VerificaBaixarAdiantamentoVd
                if (veiParametroGeral.BaixarAdiantamentoVd.ToString() == "S")
                {
                    baixarAdiantamentoVd = true;
                }
                #endregion

                #region Verifica se ja existe algum Chassi no estoque
                // A chassi already in stock blocks the sale unless the user holds permission for
                // function 128. With that permission, the flow continues and later updates or
                // inserts the vehicle.
                if (!string.IsNullOrEmpty(veiVeiculoModulo.VerificarVeiculoChassi(model.Veiculo.Chassi, transacao)) && !this.FuncGer.PermissaoFuncao(model.Usuario, 128))
                {
                    throw new BeltaroException($"Já existe veículo em estoque com o chassi {model.Veiculo.Chassi}. Se deseja prosseguir, é necessário possuir a Função 128 liberada para o seu usuário.", null, 412);
                }
                #endregion

                #region Verifica VendaDireta Sem Boleto
                // When the parameter forbids a direct sale without a bank slip, a financial title
                // must already exist for the proposal.
                if (veiParametroGeral.BloqVendadiretaSemBoleto.ToString() == "S")
                {
                    if (string.IsNullOrEmpty(finTituloModulo.ObtemFinTitulo(model.header.Empresa, model.header.Revenda, model.header.Proposta, transacao)))
                    {
                        throw new BeltaroException($"Título para Proposta não existe. É necessário emitir os Bloquetos.", null, 412);
                    }
                }
                #endregion

                #region Ativa Parámetro Pedido

                // Stays 0 when no factory order is given. That 0 is still passed to
                // UpdateDtaDocumento later.
                var pedido = 0;

                // A null nullable order number stringifies to empty, so the lookup is skipped in
                // that case.
                if (!string.IsNullOrEmpty(model.NotificacaoCredito.PedidoFab.ToString()))
                {
                    // Translates the factory order number into the internal order number. An empty
                    // result rejects the request.
                    var obterPedido = veiPedidoModulo.ObterPedidoPorPedidoFab(model.header.Empresa, (int)model.NotificacaoCredito.PedidoFab, transacao);

                    if (string.IsNullOrEmpty(obterPedido))
                    {
                        throw new BeltaroException($"Preencher pedido fabrica", null, 412);
                    }

                    pedido = obterPedido.ToInt();
                }
                #endregion

                #region Dados VendaDireta
                // Read before FinalizaVendaDireta changes the contact. The lookup and the new
                // follow-up use model.Contato, while the finalisation uses model.header.Contato.
                var dadosVendaDireta = cacContatoModulo.ObtemInfoVendaDireta(model.header.Empresa, model.header.Revenda, model.Contato, transacao);

                // UsuarioOriginal is passed on as the seller code and UsuarioVendedor as the user
                // code of the new follow-up.
                int codigoVendedor = dadosVendaDireta.UsuarioOriginal;
                int codigoUsuario = dadosVendaDireta.UsuarioVendedor;
                int formaContato = dadosVendaDireta.FormaContato;
                // One timestamp is shared, so the closed contact and the new follow-up carry the
                // same solution time.
                DateTime dataHoraSolucao = DateTime.Now;

                #endregion

                #region Finaliza Venda Direta
                this.cacContatoModulo.FinalizaVendaDireta(model.header.Empresa, model.header.Revenda, model.header.Contato, dataHoraSolucao, transacao);

                this.cacProvidenciaModulo.NovaProvidenciaVendaDireta(model.header.Empresa, model.header.Revenda, model.Contato, codigoUsuario, formaContato, dataHoraSolucao, codigoVendedor, transacao);
                #endregion

                #region ObterFichaSeguimento
                // The existing service record for the chassi decides below whether the record is
                // inserted or updated.
                OfiFichaSeguimento fichaSegmentoModeloVeiCli = ofiFichaSegmentoVeiculo.ObterFichaSeguimento(model.Veiculo.Chassi, transacao);

                DateTime? dtaFimGarantia = null;

                // A warranty end is computed only when NovoUsado is null and the model has a
                // warranty term. For example, a term of 365 gives the sale date plus 365 days, or
                // now plus 365 days when there is no sale date.
                if (model.Veiculo.NovoUsado == null)
                {
                    int? prazoGarantia = veiModeloModulo.ObterPrazoGarantiaPorModelo(model.Veiculo.Modelo, transacao);
                    if (prazoGarantia != null)
                    {
                        dtaFimGarantia = model.Veiculo.DtaVenda.GetValueOrDefault(DateTime.Now).AddDays(prazoGarantia.GetValueOrDefault(0));
                    }
                }

                var fichaSeguimento = new OfiFichaSeguimento
                {
                    Chassi = model.Veiculo.Chassi,
                    Modelo = model.Veiculo.Modelo,
                    AnoFabricacao = (int)model.Veiculo.AnoFabrica,
                    AnoModelo = (int)model.Veiculo.AnoModelo,
                    Cor = model.Veiculo.Cor,
                    TipoVeiculo = model.Veiculo.TipoVeiculo.ToString(),
                    Combustivel = model.Veiculo.Combustivel,
                    Categoria = model.Veiculo.CategoriaVeiculo,
                    Empresa = model.header.Empresa,
                    Revenda = model.header.Revenda,
                    DtaFaturaFab = model.Veiculo.DtaEntrada,
                    DtaVenda = model.Veiculo.DtaVenda,
                    DtaPrimeiraVenda = model.Veiculo.DtaVenda,
                    Portas = model.Veiculo.Portas,
                    DtaFimGarantia = dtaFimGarantia
                };

                // "I" marks an insert and "A" marks an update in the change log.
                string operacao;

                if (fichaSegmentoModeloVeiCli == null)
                {
                    operacao = "I";
                    // After an insert the record is read again, so the log receives the stored row
                    // instead of null.
                    fichaSeguimentoModulo.NovaFichaSeguimento(fichaSeguimento, transacao);
                    fichaSegmentoModeloVeiCli = ofiFichaSegmentoVeiculo.ObterFichaSeguimento(model.Veiculo.Chassi, transacao);
                }
                else
                {
                    operacao = "A";
                    // On update, the log receives the record read before the update.
                    fichaSeguimentoModulo.AtualizaFichaSeguimentoSimplificada(fichaSeguimento, transacao);
                }
                FuncGer.GravaLogAlteracao(model.header.Empresa, model.header.Revenda, operacao, "OFI_FICHA_SEGUIMENTO", "CHAVE", fichaSegmentoModeloVeiCli, model.Veiculo.Chassi, null);

                #endregion

                #region ExcluiRegistroOfiFichaOpcional
                // All optionals of the chassi and model are deleted first, so the loop below
                // replaces the previous list instead of adding to it.
                ofiFichaOpcionalModulo.ExcluiRegistroOfiFichaOpcional(model.header.Empresa, model.Veiculo.Chassi, model.Veiculo.Modelo, transaction: transacao);

                #endregion

                #region CriaRegistroOfiFichaOpcional
                // An empty Opcionais list leaves the vehicle with no optionals after the delete
                // above. Each insert takes its model from the item, not from the vehicle.
                foreach (var item in model.Opcionais)
                {
                    var ofiFichaOpcional = new OfiFichaOpcionalModel
                    {
                        Chassi = model.Veiculo.Chassi,
                        Empresa = model.header.Empresa,
                        Modelo = item.Modelo,
                        Opcional = item.Opcional,
                        ValOpcional = (decimal)item.ValOpcional
                    };

                    ofiFichaOpcionalModulo.CriaRegistroOfiFichaOpcional(ofiFichaOpcional, transacao);
                }
                #endregion

                #region AtualizaRegistroFatClienteVendedor
                // The client-seller pair is added only when it does not exist yet, which keeps
                // repeated emissions from creating duplicates.
                if (!fatClienteVendedorModulo.ExisteVendedorParaOCliente(model.header.Empresa, model.header.Revenda, (int)model.header.CodCliente, (int)model.header.CodVendedor, transacao))
                {
                    var registrarNovoCombinado = new FatClienteVendedorModel
                    {
                        Empresa = model.header.Empresa,
                        Revenda = model.header.Revenda,
                        Cliente = (int)model.header.CodCliente,
                        Departamento = model.header.DepartamentoContato,
                        DtaInclusao = DateTime.Now,
                        Vendedor = (int)model.header.CodVendedor
                    };

                    fatClienteVendedorModulo.PostClienteVendedor(registrarNovoCombinado, transacao);
                }
                #endregion

                #region Cria/Altera Registro Ficha Proprietario
                // Built once and used for either the insert or the update. The owner is marked
                // with usage 'P' and as the current owner 'S'.
                var fichaProprietario = new OfiFichaProprietarioModel()
                {
                    Chassi = model.Veiculo.Chassi,
                    Cliente = (int)model.header.CodCliente,
                    DtaAquisicao = model.Veiculo.DtaVenda,
                    DtaVenda = model.Veiculo.DtaVenda,
                    DtaVenLicenciament = model.NotificacaoCredito.DtaLicenciamento,
                    DtaVenSeguro = model.NotificacaoCredito.DtaSeguro,
                    PrazoFinanciamento = model.NotificacaoCredito.PrazoFinanciamento,
                    UsuarioVeiculo = 'P',
                    Revenda = model.header.Revenda.ToString(),
                    NomeUsuario = model.header.NomeCliente,
                    Vendedor = model.header.CodVendedor.ToString(),
                    PeriodicidadeTroca = model.NotificacaoCredito.PeriodoTroca,
                    ProprietarioAtual = 'S'
                };

                // The choice between insert and update is keyed on client plus chassi.
                if (!ofiFichaProprietarioModulo.ExisteRegistro((int)model.header.CodCliente, model.Veiculo.Chassi, transacao))
                {
                    ofiFichaProprietarioModulo.InserirFichaProprietarioVendaDireta(fichaProprietario, transacao);
                }
                else
                {
                    ofiFichaProprietarioModulo.AlterarFichaProprietarioVendaDireta(fichaProprietario, transacao);
                }

                #endregion

                #region Proprietario Atual
                // The order matters. First every owner of the chassi is set to 'N', then only this
                // client is set to 'S', so exactly this client ends as the current owner.
                // Reversing the two calls would clear the flag just set.
                ofiFichaProprietarioModulo.AtualizaProprietarioAtual('N', model.Veiculo.Chassi, transaction: transacao);
                ofiFichaProprietarioModulo.AtualizaProprietarioAtual('S', model.Veiculo.Chassi, model.header.CodCliente, transacao);

                #endregion

                #region Insere/Altera Veiculo
                // Looks up the stock vehicle by the code in the request, which may be null for a
                // new vehicle.
                var veiculo = veiVeiculoModulo.ObterDadosVeiculo(model.header.Empresa, model.Veiculo.Veiculo, transacao);

                // TipoComercializacao keeps only its first character, and that string was required
                // to be non-empty above. The casts of DtaDocumento are safe after the validation.
                // The accounting cost starts at 0.
                VeiVeiculoModel veiVeiculoModeloFabrica = new VeiVeiculoModel
                {
                    Empresa = model.header.Empresa,
                    RevendaOrigem = model.header.Revenda,
                    Cor = model.Veiculo.Cor,
                    Chassi = model.Veiculo.Chassi,
                    TributaFrete = model.Veiculo.TributaFrete.GetValueOrDefault(),
                    TributaSeguro = model.Veiculo.TributaSeguro.GetValueOrDefault(),
                    TributaOpcionais = model.Veiculo.TributaOpcionais.GetValueOrDefault(),
                    TributaVeiculo = model.Veiculo.TributaVeiculo.GetValueOrDefault(),
                    Departamento = model.header.DepartamentoContato,
                    Formula = model.Veiculo.FormulaCusteio,
                    Pedido = model.NotificacaoCredito.PedidoFab,
                    Situacao = model.NotificacaoCredito.SituacaoVeiculo,
                    Modelo = model.Veiculo.Modelo,
                    CategoriaVeiculo = model.Veiculo.CategoriaVeiculo,
                    TipoComercializacao = model.Veiculo.TipoComercializacao[0],
                    DesVeiculo = model.Descricao.Descricao,
                    NovoUsado = model.Veiculo.NovoUsado,
                    DtaEntradaEstoque = model.Veiculo.DtaEntrada,
                    DtaEntrada = model.Veiculo.DtaEntrada,
                    DtaFatFabrica = (DateTime)model.NotificacaoCredito.DtaDocumento,
                    DtaInicioCorrecao = (DateTime)model.NotificacaoCredito.DtaDocumento,
                    ValCompra = model.NotificacaoCredito.TotalNf,
                    ValPresenteVenda = model.NotificacaoCredito.TotalNf,
                    AliquotaIpi = model.Veiculo.AliquotaIpi,
                    Reservado = 'N',
                    TipoVeiculo = model.Veiculo.TipoVeiculo,
                    DtaFimCorrecao = model.NotificacaoCredito.DtaDocumento,
                    DtaCompraFabrica = model.NotificacaoCredito.DtaDocumento,
                    NotificacaoCredito = model.NotificacaoCredito.NotificacaoCredit,
                    DtaNotificacaoCredito = model.NotificacaoCredito.DtaNotificacaoCredito,
                    ValComissaoVendedor = model.NotificacaoCredito.ComissaoVendedor,
                    PerComissaoConcessionaria = model.NotificacaoCredito.PorComissaoConcessionaria,
                    ValComissaoConcessionaria = model.NotificacaoCredito.ComissaoConcessionaria,
                    ValCustoContabil = 0.00M,
                    EmpresaVendedorVd = model.header.Empresa,
                    RevendaVendedorVd = model.header.Revenda,
                    VendedorVd = model.header.CodVendedor,
                    DtaVenda = model.Veiculo.DtaVenda,
                    NumeroNotaVendaDireta = model.NotificacaoCredito.NotaFiscal,
                    SerieNotaFiscalNffrete = model.NotificacaoCredito.SerieNf,
                    FornecedorVendadireta = model.NotificacaoCredito.Fornecedor,
                    TipoVenda = model.NotificacaoCredito.TipoVenda,
                    ComAvalias = model.OutrasInformacoes.CheckAvalias,
                    DesAvalias = model.OutrasInformacoes.OIAvalias,
                    TipoTransacaoVendaDireta = model.NotificacaoCredito.Transacao
                };

                // A new vehicle code is generated only when no vehicle was found and no code was
                // supplied. Otherwise, including a supplied code with no record found, the update
                // path runs.
                if (veiculo == null && model.Veiculo.Veiculo == null)
                {
                    // The generated code is written back into the model, because the proposal, the
                    // costing history and the title settlement below read it from there.
                    model.Veiculo.Veiculo = veiParametroModulo.BuscaCodigoVeiculo(model.header.Empresa, model.header.Revenda, 'N', transacao);
                    veiVeiculoModeloFabrica.Veiculo = model.Veiculo.Veiculo;
                    veiVeiculoModulo.InsereRegistroVeiVeiculo(veiVeiculoModeloFabrica, transacao);
                }
                else
                {
                    veiVeiculoModeloFabrica.Veiculo = model.Veiculo.Veiculo;

                    veiVeiculoModulo.AlteraRegistroVeiVeiculo(veiVeiculoModeloFabrica,
                        new VeiVeiculoBaseModel { Empresa = model.header.Empresa, Veiculo = model.Veiculo.Veiculo }, transacao);
                }

                #endregion

                #region Altera Registro VeiProposta
                // Links the proposal to the vehicle code settled above, then records the sale type
                // on it.
                veiPropostaModulo.UpdateVeiculoProposta(model.header.Empresa, model.header.Revenda, model.header.Proposta, model.Veiculo.Veiculo, transacao);

                veiPropostaModulo.AlterarPropostaVendaDireta(model.header.Empresa, model.header.Revenda, model.header.Proposta, model.NotificacaoCredito.TipoVenda, model.Veiculo.Veiculo, transacao);

                #endregion

                #region Pedido
                // Runs even when pedido is still 0 because no factory order was given.
                veiPedidoModulo.UpdateDtaDocumento((DateTime)model.NotificacaoCredito.DtaDocumento, model.header.Empresa, pedido, transacao);
                #endregion

                #region CashCar
                // The payment data is read once and gates two steps: removing the gate (portaria)
                // entry here, and settling titles further down.
                var dadosPagamento = veiPagamentoModulo.ObterDadosPagamentoVendaDireta(model.header.Empresa, model.header.Revenda, model.header.Proposta, transacao);
                if (dadosPagamento != null)
                {
                    gerPortariaModulo.DeleteVendaDireta(model.header.Empresa, model.header.Revenda, model.header.Proposta, transacao);
                }
                #endregion

                #region Fat Operacao
                // Fetches the next number for FAT_OPERACAO.OPERACAO. The same number is used for
                // the new operation row and passed to the title settlement.
                var ultimaOperacao = FuncGer.BuscaProximoNumeroTran(model.header.Empresa, model.header.Revenda, "FAT_OPERACAO", "OPERACAO", 1, string.Empty, 0, transacao);

                var operacaoModel = new FatOperacaoModel
                {
                    DtaOperacao = DateTime.Now,
                    Empresa = model.header.Empresa,
                    Revenda = model.header.Revenda,
                    Operacao = ultimaOperacao
                };

                fatOperacaoModulo.CriaRegistroFatOperacao(operacaoModel, transacao);
                #endregion

                #region Baixar Títulos
                // Settlement runs only when payment data exists and the parameter enables settling
                // advances.
                if (dadosPagamento != null && baixarAdiantamentoVd)
                {
                    // These are initialised only to satisfy the ref arguments, and their returned
                    // values are not used afterwards.
                    string pagamento = "";
                    int nossoNumeroBaixa = 0;
                    int sequencia = 0;
                    int nossoNumero = 0;

                    finTituloPagamentoModulo.UpdatePagamentoVendaDireta(model, transacao, ref pagamento, ref nossoNumeroBaixa, ref sequencia, ref nossoNumero, dadosPagamento, ultimaOperacao);
                }
                #endregion

                #region Histórico VeiculoCusteio

                // The costing history of the proposal is deleted and then re-inserted for the
                // current vehicle code, so a repeated emission does not accumulate rows.
                veiVeiculoCusteioHistoricoModulo.DeleteCusteio(model.header.Empresa, model.header.Revenda, model.header.Proposta, transacao);
                veiVeiculoCusteioHistoricoModulo.InsertCusteio(model.header.Empresa, model.header.Revenda, model.header.Proposta, model.Veiculo.Veiculo, transacao);

                #endregion

                #region Finalizar Transação
                // Reached only when every step succeeded, and the commit happens only if this
                // method opened the transaction.
                if (criaTransacao)
                {
                    DbContext.CommitTransaction(transacao);
                }
                #endregion
            }
            catch (BeltaroException e)
            {
                // Only BeltaroException is caught here. It is rethrown as a new BeltaroException
                // with the same message and status code, without the original as inner exception.
                if (criaTransacao)
                {
                    DbContext.RollbackTransaction(transacao);
                }
                throw new BeltaroException(e.Message, null, e.GetStatusCode());
            }
        }

        #endregion
    }
}
