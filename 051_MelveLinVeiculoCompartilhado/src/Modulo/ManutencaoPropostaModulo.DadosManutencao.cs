/*
 * Loads a vehicle sale proposal with its negotiation, vehicle, model, colours, customers and
 * invoice, and recomputes the values that depend on one another. One query reads the proposal
 * header. Another splits a negotiation's payments into a single financing record and a list of
 * other payment conditions. The other public methods hold no state: each takes the current figures
 * in a request and returns recomputed ones. Model and package lookups rebuild the base value and
 * subtotal, the discount editors derive either the percentage or the amount and total through
 * SomaTotal, and the down-payment editors compute the entry, amount to finance and remaining
 * balance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.DTO.Requests.VeiculoCompartilhado.Proposta;
using MelveLin.DTO.Results.VeiculoCompartilhado.Proposta;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using MelveLin.Veiculo.Modulo;
using static MelveLin.Utils.Conexao;
using DadosManutencaoPropostaModel = MelveLin.DTO.Models.VeiculoCompartilhado.DadosManutencaoPropostaModel;

namespace MelveLin.VeiculoCompartilhado.Modulo;

public partial class ManutencaoPropostaModulo : BaseModulo
{
    /// <summary>
    /// Finds the proposal by company, branch and contact and maps the row onto the model. The three
    /// integers are interpolated straight into the SQL text. The inner joins to contact and
    /// salesperson mean a proposal without either returns no row.
    /// </summary>
    public DadosManutencaoPropostaModel GetDadosManutencaoProposta(int Empresa, int Revenda, int Contato)
    {

        // The negotiation used is NEGOCIACAO_FINAL, or 1 when it is null. Model, exterior and
        // interior colour are resolved from the vehicle first, then the order, then the customer's
        // interest. Fuel is taken from the follow-up sheet before the order. ValBase and SubTotal
        // are both package price plus public model price, so package 3000 and model 100000 give
        // 103000 for each. The entry, discount and total columns are returned as literal zeros for
        // the calculators below to fill in.
        string Sql = $@"select PROP.EMPRESA,
                                   PROP.REVENDA,
                                   PROP.PROPOSTA,
                                   PROP.VEICULO,
                                   coalesce(VEI.NOVO_USADO, 'N') as NovoUsado,
                                   PROP.DTA_EMISSAO as DtaEmissao,
                                   PROP.SITUACAO as SituacaoCodigo,
                                   case PROP.SITUACAO
                                     when '0' then 'Aberta'
                                     when '1' then 'Pendente'
                                     when '2' then 'Aprovada (Gerencial)'
                                     when '5' then 'Aprovada (Financeiro)'
                                     when '7' then 'Nota emitida'
                                     when '8' then 'Rejeitada'
                                     when '9' then 'Encerrada'
                                     when 'I' then 'Interna'
                                   end SITUACAO,
                                   (select NEG.DTA_APR_GERENCIAL
                                      from VEI_NEGOCIACAO NEG
                                     where NEG.EMPRESA = PROP.EMPRESA
                                       and NEG.REVENDA = PROP.REVENDA
                                       and NEG.PROPOSTA = PROP.PROPOSTA
                                       and NEG.NEGOCIACAO = PROP.NEGOCIACAO_FINAL) as DtaAprovacaoGerente,
                                   PROP.DTA_APROVACAO_FINANCEIRO as DtaAprovacaoFinanceiro,
                                   MOD.MODELO,
                                   MOD.DES_MODELO as DesModelo,
                                   VEI.CHASSI,
                                   MOD.BUILD_YEAR as AnoFabrica,
                                   MOD.MODEL_YEAR as AnoModelo,
                                   VCE.COR as CorExterna,
                                   VCE.DES_COR as DesCorExterna,
                                   VCI.COR as CorInterna,
                                   VCI.DES_COR as DesCorInterna,
                                   VC.COMBUSTIVEL,
                                   VC.DES_COMBUSTIVEL as DesCombustivel,
                                   PROP.PEDIDO,
                                   FC.CLIENTE,
                                   FC.NOME as NomeCliente,
                                   PROP.CLIENTE_PROPRIETARIO as ClienteProprietario,
                                   PRO.NOME as NomeClienteProprietario,
                                   PROP.CLIENTE_RESPONSAVEL as ClienteResponsavel,
                                   RES.NOME as NomeClienteResponsavel,
                                   PROP.EMPRESA_VEICULO as EmpresaVeiculo,
                                   PROP.CONTATO,
                                   Coalesce(PROP.FIRM_ORDER, 'N') as FirmOrder,
                                   PROP.VENDEDOR,
                                   FV.NOME as NomeVendedor,
                                   VN.NEGOCIACAO as Negociacao,
                                   VN.VAL_VEICULO as ValVeiculo,
                                   VN.STATUS as Status,
                                   VN.DTA_NEGOCIACAO as DtaNegociacao,
                                   VN.VAL_FRETE as ValFrete,
                                   VN.VAL_SEGURO as ValSeguro,
                                   0 ValAcessorios,
                                   VN.VAL_BONUS as ValBonus,
                                   VN.VAL_FINANCIADO as ValFinanciado,
                                   VN.VAL_DESCONTO as ValDesconto,
                                   VN.APR_FINANCIAMENTO as AprFinanciamento,
                                   VN.APR_GERENCIAL as AprGerencial,
                                   VN.APR_FINANCEIRA as AprFinanceira,
	                               FMC.TIPO_TRANSACAO as TipoTransacao,
	                               FMC.NUMERO_NOTA_FISCAL as NumeroNotaFiscal, 
	                               FMC.SERIE_NOTA_FISCAL as SerieNotaFiscal, 
	                               FMC.DTA_ENTRADA_SAIDA as DtaEntradaSaida, 
	                               FMC.CONTADOR as Contador,
                                   PROP.OBSERVACAO,
                                   PROP.OBSERVACAO_INTERNA as ObservacaoInterna,
                                   OFS.PACOTE,
                                   coalesce(VPA.VAL_PACOTE,0) as ValPacote,
                                   coalesce(MOD.PRECO_PUBLICO,0) as ValModelo,
                                   coalesce(VPA.VAL_PACOTE,0) + coalesce(MOD.PRECO_PUBLICO,0) as ValBase,
                                   coalesce(VPA.VAL_PACOTE,0) + coalesce(MOD.PRECO_PUBLICO,0) as SubTotal,
                                   0 TotalEntrada,
                                   0 PerEntrada,
                                   0 ValEntrada,
                                   0 PerDesconto,
                                   0 ValTotal
                             from VEI_PROPOSTA PROP
                             join VEI_NEGOCIACAO VN on (VN.EMPRESA = PROP.EMPRESA and VN.REVENDA = PROP.REVENDA and VN.PROPOSTA = PROP.PROPOSTA and VN.NEGOCIACAO = Coalesce(PROP.NEGOCIACAO_FINAL,1))
                             join CAC_CONTATO CC on (CC.EMPRESA = PROP.EMPRESA and CC.REVENDA = PROP.REVENDA and CC.CONTATO = PROP.CONTATO)
                             join FAT_VENDEDOR FV on (FV.EMPRESA = PROP.EMPRESA and FV.REVENDA = PROP.REVENDA and FV.VENDEDOR = PROP.VENDEDOR)
                             left join VEI_PEDIDO VP on (VP.EMPRESA = PROP.EMPRESA and VP.PEDIDO = PROP.PEDIDO)
                             left join VEI_VEICULO VEI on (VEI.EMPRESA = PROP.EMPRESA and VEI.VEICULO = PROP.VEICULO)
                             left join OFI_FICHA_SEGUIMENTO OFS on (OFS.CHASSI = VEI.CHASSI)
                             left join VEI_PACOTE VPA on (VPA.EMPRESA = PROP.EMPRESA and VPA.PACOTE = OFS.PACOTE)
                             left join VEI_COMBUSTIVEL VC on (VC.COMBUSTIVEL = coalesce(OFS.COMBUSTIVEL, VP.COMBUSTIVEL))
                             left join CAC_INTERESSE CI on (CI.EMPRESA = PROP.EMPRESA and CI.REVENDA = PROP.REVENDA and CI.CONTATO = PROP.CONTATO)
                             left join VEI_MODELO MOD on (MOD.EMPRESA = PROP.EMPRESA and MOD.MODELO = Coalesce(VEI.MODELO,coalesce(VP.MODELO,CI.MODELO)))
                             left join VEI_COR VCE on (VCE.EMPRESA = PROP.EMPRESA and VCE.COR = coalesce(VEI.COR,coalesce(VP.COR, CI.COR)))
                             left join VEI_COR_INTERNA VCI on (VCI.EMPRESA = PROP.EMPRESA and VCI.COR = coalesce(VEI.COR_INTERNA,COALESCE(VP.COR_INTERNA,CI.COR_INTERNA)))
                             left join FAT_CLIENTE FC on (FC.CLIENTE = CC.CLIENTE)
                             left join FAT_CLIENTE PRO on (PRO.CLIENTE = PROP.CLIENTE_PROPRIETARIO)
                             left join FAT_CLIENTE RES on (RES.CLIENTE = PROP.CLIENTE_RESPONSAVEL)
                             left join FAT_MOVIMENTO_CAPA FMC on (FMC.EMPRESA = PROP.EMPRESA and FMC.REVENDA = PROP.REVENDA and FMC.CONTATO = PROP.CONTATO and FMC.STATUS = 'F')
                            where PROP.EMPRESA = {Empresa}
                              and PROP.REVENDA = {Revenda}
                              and PROP.CONTATO = {Contato}";

        return Utils.Conexao.GetInstance().Obter<DTO.Models.VeiculoCompartilhado.DadosManutencaoPropostaModel>(Sql);
    }

    /// <summary>
    /// Negociacao defaults to 1, the same fallback the header query uses when the proposal has no
    /// final negotiation.
    /// </summary>
    private DadosPagamentos GetPagamentos(int Empresa, int Revenda, int Proposta, int Negociacao = 1)
    {

        // The list starts empty so callers get an empty collection when no payment rows exist.
        // Financiamento stays unset unless a financing row is found.
        var Model = new DadosPagamentos()
        {
            CondicoesPagamento = new List<DTO.Results.VeiculoCompartilhado.Proposta.PropostaCondicaoPagamentoResult>()
        };

        // Inner joins drop payments whose condition or negotiation row is missing. The financing
        // columns come from the negotiation, so every payment row repeats them. Origin is filled
        // only when a linked title exists in FIN_TITULO.
        string Sql = $@"select VP.EMPRESA as Empresa,
                                   VP.REVENDA as Revenda,
                                   VP.PROPOSTA as Proposta,
                                   VP.NEGOCIACAO as Negociacao,
                                   VP.NUMERO_PAGAMENTO as NumeroPagamento,
                                   VP.CONDICAO as Condicao,
                                   FCP.DES_CONDICAO as DesCondicao,
                                   VP.VAL_PAGAMENTO as ValPagamento,
                                   VP.IDENTIFICACAO as Identificacao,
                                   VP.AVALIACAO,
                                   VP.DES_PAGAMENTO as DesPagamento,
                                   VP.DTA_VENCIMENTO as DtaVencimento,
                                   VP.REVENDA_TITULO as RevendaTitulo,
                                   VP.TITULO as Titulo,
                                   VP.DUPLICATA as Duplicata,
                                   VP.CLIENTE as Cliente,
                                   VP.TIPO as Tipo,
                                   FO.ORIGEM as Origem,
                                   FO.DES_ORIGEM as DesOrigem,
                                   VN.FINANCEIRA as Financeira,
                                   VN.ALIENACAO as Alienacao,
                                   VN.QTD_PARCELAS as QtdParcelas,
                                   VN.VAL_PARCELAS as ValParcelas,
                                   VN.VAL_RETORNO_FINANC as ValRetornoFinanc,
                                   VN.VAL_OUTROS_RET_FIN as ValOutrosRetFin,
                                   VN.VAL_COMISSAO_FIN as ValComissaoFin,
                                   VN.VAL_RET_TAC_FIN as ValRetTacFin,
                                   VN.VAL_PLUS_FIN as ValPlusFin,
                                   VN.VAL_SEGURO_FIN as ValSeguroFin,
                                   VN.TABELA_RETORNO as TabelaRetorno,
                                   VN.TAXA_FINANC as TaxaFinanc,
                                   VN.FATOR_PARCELA as FatorParcela,
                                   VN.COD_TABELA_FIN as CodTabelaFin,
                                   VN.CODIGO as Codigo,
                                   VN.TAXA_RETORNO as TaxaRetorno,
                                   VN.GRUPO_CONSORCIO_NEGOC as GrupoConsorcioNegoc,
	                               VN.COTA_CONSORCIO_NEGOC as CotaConsorcioNegoc,
	                               VN.ADMINISTRADORA_CONSORCIO_NEGOC as AdministradoraConsorcioNegoc,
                                   FCP.TIPO_PAGTO as TipoPagamento
                            from VEI_PAGAMENTO VP
                            inner join FAT_CONDICAO_PAGAMENTO FCP on (FCP.EMPRESA = VP.EMPRESA and FCP.CONDICAO = VP.CONDICAO)
                            inner join VEI_NEGOCIACAO VN on (VN.EMPRESA = VP.EMPRESA and VN.REVENDA = VP.REVENDA and VN.PROPOSTA = VP.PROPOSTA and VN.NEGOCIACAO = VP.NEGOCIACAO)
                             left outer join FIN_TITULO FT on (FT.EMPRESA = VP.EMPRESA and FT.REVENDA = VP.REVENDA_TITULO and FT.TITULO = VP.TITULO and FT.DUPLICATA = VP.DUPLICATA and FT.CLIENTE = VP.CLIENTE and FT.TIPO = VP.TIPO)
                             left outer join FIN_ORIGEM FO on (FO.EMPRESA = FT.EMPRESA AND FO.REVENDA = FT.REVENDA AND FO.ORIGEM  = FT.ORIGEM)
                            Where VP.EMPRESA = {Empresa}
                              and VP.REVENDA = {Revenda}
                              and VP.PROPOSTA = {Proposta}
                              and VP.NEGOCIACAO = {Negociacao}";
        // Each row becomes either the financing record or one entry in CondicoesPagamento, never
        // both.
        foreach (DadosPagamento Item in Utils.Conexao.GetInstance().ObterLista<DadosPagamento>(Sql))
        {
            // The text is trimmed and upper-cased before comparing, so " financiamento " also
            // counts. If several rows match, each overwrites the previous one and the last row
            // wins.
            if (!string.IsNullOrEmpty(Item.DesPagamento) && Item.DesPagamento.Trim().ToUpper() == "FINANCIAMENTO")
            {
                // Tipo falls back to 'C' when the negotiation has no Alienacao value. The
                // remaining fields are copied unchanged from the negotiation columns.
                Model.Financiamento = new FinanciamentoModel
                {
                    Financeira = Item.Financeira,
                    Tipo = Item.Alienacao ?? 'C',
                    Prazo = Item.QtdParcelas,
                    ValParcelas = Item.ValParcelas,
                    Retorno = Item.ValRetornoFinanc,
                    ValOutros = Item.ValOutrosRetFin,
                    ValComissaoVendedor = Item.ValComissaoFin,
                    ValRetTac = Item.ValRetTacFin,
                    ValPlus = Item.ValPlusFin,
                    ValSeguro = Item.ValSeguroFin,
                    TabelaRetorno = Item.TabelaRetorno,
                    TaxaPrestacoes = Item.TaxaFinanc,
                    FatorParcela = Item.FatorParcela,
                    CodTabelaFin = Item.CodTabelaFin,
                    Codigo = Item.Codigo,
                    TaxaRetorno = Item.TaxaRetorno,
                    Condicao = Item.Condicao
                };
            }
            else
            {
                // A ConsorcioModel is always attached, even when all three consortium columns are
                // null.
                var CondicaoPagamento = new DTO.Results.VeiculoCompartilhado.Proposta.PropostaCondicaoPagamentoResult
                {
                    Condicao = Item.Condicao,
                    DesCondicao = Item.DesCondicao,
                    DesPagamento = Item.DesPagamento,
                    DtaVencimento = Item.DtaVencimento,
                    ValPagamento = Item.ValPagamento,
                    Avaliacao = Item.Avaliacao,
                    NumeroPagamento = Item.NumeroPagamento,
                    Consorcio = new ConsorcioModel
                    {
                        GrupoConsorcioNegoc = Item.GrupoConsorcioNegoc,
                        CotaConsorcioNegoc = Item.CotaConsorcioNegoc,
                        AdministradoraConsorcioNegoc = Item.AdministradoraConsorcioNegoc
                    }
                };
                // An advance is linked only when the payment points to a title number above zero
                // and the condition's payment type is A, H or R, ignoring case. A null type
                // becomes 'D', which does not match, so no advance is built.
                if (Item.Titulo.GetValueOrDefault() > 0 && RegexExtensions.Match(Item.TipoPagamento.GetValueOrDefault('D').ToString(), "A|H|R", RegexOptions.IgnoreCase).Success)
                {
                    // The title's company is taken from the payment's company. Missing branch,
                    // title and client become zero. Valor starts at zero rather than the payment
                    // value.
                    CondicaoPagamento.Adiantamento = new AdiantamentoTitulosJaSelecionadosModel
                    {
                        EmpresaPagamento = Item.Empresa,
                        RevendaPagamento = Item.Revenda,
                        Proposta = Item.Proposta,
                        Negociacao = Item.Negociacao,
                        NumeroPagamento = Item.NumeroPagamento,
                        EmpresaTitulo = Item.Empresa,
                        RevendaTitulo = Item.RevendaTitulo.GetValueOrDefault(),
                        Titulo = Item.Titulo.GetValueOrDefault(),
                        Duplicata = Item.Duplicata,
                        Cliente = Item.Cliente.GetValueOrDefault(),
                        Tipo = Item.Tipo,
                        Valor = decimal.Zero,
                        Origem = Item.Origem,
                        DesOrigem = Item.DesOrigem
                    };
                }
                // Only non-financing rows are listed. The financing row is kept solely in
                // Model.Financiamento.
                Model.CondicoesPagamento.Add(CondicaoPagamento);
            }
        }

        return Model;
    }

    /// <summary>
    /// Adds freight, insurance and accessories to the subtotal, then subtracts bonus and discount.
    /// For example, 100000 + 1500 + 800 + 0 − 2000 − 5000 = 95300. Nothing clamps the result, so it
    /// can go negative.
    /// </summary>
    public decimal SomaTotal(SomaTotalRequest Filtros) => Filtros.SubTotal + Filtros.ValFrete + Filtros.ValSeguro + Filtros.ValAcessorio - Filtros.ValBonus - Filtros.ValDesconto;

    /// <summary>
    /// Works out the model price, adds a paint surcharge for matching brands, then sets ValBase and
    /// SubTotal as paint + model price + package.
    /// </summary>
    public ModeloAfterFindResult ModeloAfterFind(ModeloAfterFindRequest Filtros)
    {
        var Model = new ModeloAfterFindResult();

        var Veiculo = new VeiVeiculoModulo().ObterVeiculo(Filtros.Empresa, Filtros.Veiculo);
        // A vehicle that is not found counts as new, because null compared with 'U' is not equal.
        // The used branch therefore runs only when a vehicle was found.
        var Novo = Veiculo?.NovoUsado != 'U';
        if (Novo)
        {
            // With no model, the result is returned empty. The paint step and the ValBase/SubTotal
            // assignment are skipped.
            if (string.IsNullOrEmpty(Filtros.Modelo))
            {
                return Model;
            }
            Model.Edicoes = new VeiModeloEdicaoModulo().ObterVeiModeloEdicao(Filtros.Empresa, Filtros.Modelo);
            Model.ValModelo = new MelveLin.Veiculo.Modulo.VeiModeloModulo().ObterPrecoPublico(Filtros.Empresa, Filtros.Modelo);
            // Keeps the higher of the model's public price and the first edition's price. For
            // example, model 100000 and first edition 105000 give 105000. Editions after the first
            // are not checked.
            if (Model.Edicoes != null && Model.Edicoes.Count > 0 && Model.Edicoes[0].PrecoPublico.GetValueOrDefault(decimal.Zero) > Model.ValModelo)
            {
                Model.ValModelo = Model.Edicoes[0].PrecoPublico.Value;
            }
        }
        else
        {
            // Used vehicles take the dealer price, or zero when it is null.
            Model.ValModelo = Veiculo.PrecoConcessionaria.GetValueOrDefault(decimal.Zero);
        }

        string Marca = GerMarcaModulo.ObterMarca(Filtros.Empresa, Filtros.Revenda);

        // The paint surcharge applies only when a brand is found and VerificaMarca accepts it
        // against the given pattern. Otherwise ValBase gets no paint part.
        if (!string.IsNullOrEmpty(Marca) && CNPMarcas.VerificaMarca(Marca, "TOYO|LX"))
        {
            // A firm-order proposal with colour and model prices the paint from the model/colour
            // table. A proposal that has a stock vehicle instead prices it from that vehicle's own
            // colour.
            if (Filtros.PropostaFirmOrder && !string.IsNullOrEmpty(Filtros.Cor) && !string.IsNullOrEmpty(Filtros.Modelo))
            {

                // TIPO_PINTURA selects which of the model's three paint prices applies, and any
                // other type gives 0. The colour row must match the model's model year and build
                // year. The :Empresa, :Modelo and :Cor parameters are bound from the request
                // object.
                var SqlPintura = $@"select case VC.TIPO_PINTURA
                                        when 'M' then COALESCE(VM.VAL_PINTURA_M,0)
                                        when 'P' then COALESCE(VM.VAL_PINTURA_P,0)
                                        when 'E' then COALESCE(VM.VAL_PINTURA_E,0)
                                        else 0
                                        end as ValorPintura
                                from VEI_MODELO VM
                                inner join VEI_MODELO_COR VMC on (VMC.EMPRESA = VM.EMPRESA and VMC.MODELO = VM.MODELO and VMC.ANO_MODELO = VM.MODEL_YEAR and VMC.ANO_FABRICACAO = VM.BUILD_YEAR)
                                inner join VEI_COR VC on (VC.COR = VMC.COR)
                                where VM.EMPRESA = :Empresa
                                        and VM.MODELO = :Modelo
                                        and VMC.COR = :Cor";

                // No matching row yields null, which becomes zero.
                Model.ValBase = DbContext.ExecuteScalar<decimal?>(SqlPintura, Filtros).GetValueOrDefault(decimal.Zero);

            }
            else if (!string.IsNullOrEmpty(Filtros.Veiculo))
            {
                // The WHERE on VM.EMPRESA filters out rows where the model join found nothing. A
                // vehicle without a model therefore yields no row, and the surcharge is zero.
                var SqlPintura = $@"select case VC.TIPO_PINTURA
                                    when 'M' then COALESCE(VM.VAL_PINTURA_M,0)
                                    when 'P' then COALESCE(VM.VAL_PINTURA_P,0)
                                    when 'E' then COALESCE(VM.VAL_PINTURA_E,0)
                                    else 0
                                    end as ValorPintura
                                from VEI_VEICULO VEI
                                left join VEI_MODELO VM ON (VM.EMPRESA = VEI.EMPRESA And VM.MODELO = VEI.MODELO)
                                left join VEI_COR VC on (VC.COR = VEI.COR)
                                where VM.EMPRESA = :Empresa
                                    and VEI.VEICULO = :Veiculo";

                Model.ValBase = DbContext.ExecuteScalar<decimal?>(SqlPintura, Filtros).GetValueOrDefault(decimal.Zero);
            }
        }

        // Adds model price and package to whatever paint value was set above. For example, paint
        // 1200, model 105000 and package 3000 give 109200, which also becomes the subtotal.
        Model.ValBase += Model.ValModelo + Filtros.ValPacote;
        Model.SubTotal = Model.ValBase;
        return Model;
    }

    /// <summary>
    /// Recomputes the base value after a package is chosen, using the model value supplied by the
    /// caller. For example, model 100000 and package 3000 give a base and subtotal of 103000.
    /// </summary>
    public PacoteAfterFindResult PacoteAfterFind(PacoteAfterFindRequest Filtros)
    {
        var Model = new PacoteAfterFindResult();

        // An empty package returns a blank result and leaves ValPacote, ValBase and SubTotal at
        // their defaults, without recalculating them from the model value.
        if (string.IsNullOrEmpty(Filtros.Pacote))
        {
            return Model;
        }
        Model.ValPacote = new VeiPacoteModulo().ObterValPacote(Filtros.Empresa, Filtros.Pacote);
        Model.ValBase = Filtros.ValModelo + Model.ValPacote;
        Model.SubTotal = Model.ValBase;
        return Model;

    }

    /// <summary>
    /// Turns a discount percentage into an amount and recalculates the total through SomaTotal.
    /// </summary>
    public EdtPerDescontoResult EdtPerDesconto(EdtPerDescontoRequest Filtros)
    {
        var Model = new EdtPerDescontoResult
        {
            ValDesconto = decimal.Zero
        };
        // Zero or negative percentages leave the discount at zero.
        if (Filtros.PerDesconto > 0.0)
        {
            // The double percentage is cast to decimal before multiplying. For example, subtotal
            // 100000 at 5% gives 5000.
            Model.ValDesconto = Filtros.SubTotal * (decimal)Filtros.PerDesconto / 100m;
        }
        var totalRequest = new SomaTotalRequest
        {
            SubTotal = Filtros.SubTotal,
            ValBonus = Filtros.ValBonus,
            ValFrete = Filtros.ValFrete,
            ValSeguro = Filtros.ValSeguro,
            ValDesconto = Model.ValDesconto,
            ValAcessorio = Filtros.ValAcessorio
        };
        Model.ValTotal = SomaTotal(totalRequest);
        return Model;
    }

    /// <summary>
    /// The reverse of EdtPerDesconto: it derives the percentage from an amount and recalculates the
    /// total.
    /// </summary>
    public EdtValDescontoResult EdtValDesconto(EdtValDescontoRequest Filtros)
    {
        var Model = new EdtValDescontoResult();
        // The subtotal check avoids dividing by zero, and PerDesconto then keeps its default. For
        // example, 5000 / 100000 × 100 = 5.
        if (Filtros.ValDesconto > decimal.Zero && Filtros.SubTotal > decimal.Zero)
        {
            Model.PerDesconto = (double)(Filtros.ValDesconto / Filtros.SubTotal * 100m);
        }
        // Negative or zero amounts are reported as 0.0. The result holds the discount as a double,
        // not a decimal.
        if (Filtros.ValDesconto > decimal.Zero)
        {
            Model.ValDesconto = (double)Filtros.ValDesconto;
        }
        else
        {
            Model.ValDesconto = 0.0;
        }
        // Math.Max clamps a negative discount to zero, so the total never grows from a negative
        // discount.
        var request = new SomaTotalRequest
        {
            SubTotal = Filtros.SubTotal,
            ValBonus = Filtros.ValBonus,
            ValFrete = Filtros.ValFrete,
            ValSeguro = Filtros.ValSeguro,
            ValDesconto = Math.Max(Filtros.ValDesconto, decimal.Zero),
            ValAcessorio = Filtros.ValAcessorio
        };
        Model.ValTotal = SomaTotal(request);
        return Model;
    }

    /// <summary>
    /// Computes the down payment from a percentage of the total, then the amount to finance and the
    /// balance still uncovered.
    /// </summary>
    public EdtPerEntradaResult EdtPerEntrada(EdtPerEntradaRequest Filtros)
    {
        var Model = new EdtPerEntradaResult
        {
            ValEntrada = decimal.Zero,
            TotalEntrada = decimal.Zero
        };
        if (Filtros.PerEntrada > 0.0)
        {
            // For example, total 100000 at 20% gives 20000. A zero or negative percentage keeps it
            // at zero.
            Model.ValEntrada = Filtros.ValTotal * (decimal)Filtros.PerEntrada / 100m;
        }
        if (Filtros.CondicoesPagamento != null)
        {
            // TotalEntrada is the sum of all payment conditions the caller sent. It stays zero
            // when the list is null.
            Model.TotalEntrada = Filtros.CondicoesPagamento.Sum((DTO.Models.Veiculo.CondicaoPagamentoModel x) => x.ValPagamento);
        }
        // The computed entry value, not the request's, is passed on for the amount to finance.
        SaldoFinanciar(Model.ValEntrada, Filtros.ValTotal, out decimal saldoFinanciar);
        Model.SaldoFinanciar = saldoFinanciar;
        // The remainder is the total minus the conditions already listed and the financed amount.
        // For example, total 100000, conditions 20000 and 80000 financed leave 0.
        Model.SaldoRestante = Filtros.ValTotal - (Model.TotalEntrada + Model.SaldoFinanciar);
        return Model;
    }

    /// <summary>
    /// The reverse of EdtPerEntrada: it derives the percentage from an entry amount and then
    /// computes the same balances.
    /// </summary>
    public EdtValEntradaResult EdtValEntrada(EdtValEntradaRequest Filtros)
    {
        var Model = new EdtValEntradaResult
        {
            TotalEntrada = decimal.Zero,
            SaldoFinanciar = decimal.Zero
        };
        // Skips the percentage when the entry is not positive or the total is zero, to avoid
        // dividing by zero. PerEntrada then keeps its default.
        if (Filtros.ValEntrada > decimal.Zero && Filtros.ValTotal != decimal.Zero)
        {
            // For example, entry 25000 on total 100000 gives 25 before CNPUtils.RoundToCNP rounds
            // it.
            Model.PerEntrada = CNPUtils.RoundToCNP((double)(Filtros.ValEntrada * 100m / Filtros.ValTotal), -2);
        }
        if (Filtros.CondicoesPagamento != null)
        {
            Model.TotalEntrada = Filtros.CondicoesPagamento.Sum((DTO.Models.Veiculo.CondicaoPagamentoModel x) => x.ValPagamento);
        }
        // Here the request's entry value goes straight to SaldoFinanciar, since no percentage is
        // applied.
        SaldoFinanciar(Filtros.ValEntrada, Filtros.ValTotal, out decimal saldoFinanciar);
        Model.SaldoFinanciar = saldoFinanciar;
        // Uses the same remainder rule as EdtPerEntrada: total minus listed conditions and the
        // amount to finance.
        Model.SaldoRestante = Filtros.ValTotal - (Model.TotalEntrada + Model.SaldoFinanciar);
        return Model;
    }

    /// <summary>
    /// Adds the financed instalments to the entry. For example, 48 instalments of 2500 give 120000,
    /// and with a 20000 entry the overall total is 140000.
    /// </summary>
    public TotalGeralResult TotalGeral(TotalGeralRequest Filtros)
    {
        var Model = new TotalGeralResult
        {
            TotalFinanciamento = Filtros.Prazo * Filtros.ValParcelas
        };
        Model.TotalGeral = Model.TotalFinanciamento + Filtros.ValEntrada;
        return Model;
    }
}
