/*
 * Lists vehicles for a stock search as one paged result that merges vehicles held in stock with
 * open factory orders. ObterListaEstoque builds two SQL texts and adds each user filter to every
 * query whose columns support it. The two queries are joined with Union All unless a chosen filter
 * can only match stock rows. The combined query runs through the shared paginator, and stock rows
 * are then filled in memory with days in stock, computed sale price, availability, optional items
 * and photos. Price filtering and sorting run after the query, so when a price bound is set the
 * whole result is fetched and paged here instead.
 */
#region

using System;
using System.Collections.Generic;
using MelveLin.DTO.Interfaces.Veiculos;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Requests.Veiculo;
using MelveLin.DTO.Results.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using MelveLin.Infra.Utils;
using MelveLin.DTO.Results.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral;
using MelveLin.Faturamento;
using System.Linq;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.Seguranca;
using MelveLin.DTO.Interfaces.Mobile;

#endregion

namespace MelveLin.Veiculo.Modulo;

public partial class VeiVeiculoModulo : BaseModulo, IVeiVeiculoModulo
{
    /// <summary>
    /// Modifies filtro.DadosAdicionais in place: Modelo becomes a LIKE pattern and DtaFimReserva is
    /// set to the current time, so a caller reusing the filter object sees those values.
    /// mobFotoCapaModulo is called only when photos are loaded: on page 0, or for the sliced page
    /// when a price bound is set.
    /// </summary>
    public SQLPaginacaoResultado<VeiVeiculoEstoqueModel> ObterListaEstoque(SQLPaginacaoRequest<object, VeiVeiculoFiltroEstoqueModel> filtro, IMobFotoCapaModulo mobFotoCapaModulo)
    {

        #region Instanciar
        // New module instances are created on every call; the parameter module is queried again
        // only when the company or dealer changes between stock rows in the loop below.
        VeiculoCompartilhadoModulo _veiculoCompartilhadoModulo = new VeiculoCompartilhadoModulo();
        VeiParametroModulo _veiParametroModulo = new VeiParametroModulo();
        VeiOpcionalModeloModulo _veiOpcionalModeloModulo = new VeiOpcionalModeloModulo();
        #endregion

        #region Variáveis

        // Stays true only while every chosen filter can also apply to order rows. Filters for used
        // vehicles, mileage or plate ending set it false, and the order query is then left out of
        // the union.
        bool comFiltro = true;
        // The final price of a stock row is only known after CalculoValorVenda runs per row. So
        // when either bound is above zero, page 0 is sent to the paginator and paging is redone in
        // memory below. A null bound compares as false here.
        bool isPrecoMin = (filtro.DadosAdicionais.PrecoMax > 0 || filtro.DadosAdicionais.PrecoMin > 0 ) ? true : false;
        // Cache keys for parametroEstoque. They start at zero, so the first stock row with a
        // nonzero company or dealer triggers a lookup.
        int empresa = 0, revenda = 0;
        VeiParametroEstoque parametroEstoque = null;

        #endregion

        #region SQL

        #region Proposta

        // Order query. Its column list must match the stock query in count and order for Union
        // All, so columns with no order equivalent are NULL or 0, NovoBD is fixed at 'N' and
        // PedidoBD at 'S'. PrecoPublico adds the model price, freight, insurance and the order's
        // option values, each Coalesced to 0 so that a missing part does not null the total. This
        // price is not recalculated later.
        string sqlPedido = @"Select   VP.MODELO Veiculo,
                                            VP.PEDIDO PedidoFabrica,
                                            'N' NovoBD,
                                            VP.CHASSI Chassi,
                                            VP.ANO_FABRICACAO AnoFabricacao,
                                            VP.ANO_MODELO AnoModelo,
                                            'S' ReservadoBD,
                                            VP.MODELO Modelo,
                                            VM.DES_MODELO DescricaoModelo,
                                            Coalesce(VM.PRECO_PUBLICO, 0) + Coalesce(VM.FRETE_VENDA, 0) + Coalesce(VM.VAL_SEGURO, 0) + 
                                                Coalesce((Select SUM(VOM.VAL_OPCIONAL) 
                                                 From VEI_PEDIDO_OPCIONAL VPO 
                                                    inner join VEI_OPCIONAL_MODELO VOM on
                                                        (VPO.EMPRESA = VOM.EMPRESA
                                                            and VPO.MODELO = VOM.MODELO
                                                            and VPO.OPCIONAL = VOM.OPCIONAL)
                                                 Where VPO.EMPRESA = VP.EMPRESA
                                                    and VPO.PEDIDO = VP.PEDIDO
                                                    and VPO.MODELO = VP.MODELO), 0) PrecoPublico,
                                            0 Quilometragem,
                                            VP.DTA_FIM_RESERVA DtaFimReserva,
                                            VC.DES_COR DescricaoCor,
                                            GR.RAZAO_SOCIAL RazaoSocialRevenda,
                                            NULL DtaVenda,
                                            NULL DtaInicioCorrecao,
                                            NULL DtaFatFabrica,
                                            NULL DtaEntrada,
                                            NULL Pacote,
                                            VP.EMPRESA Empresa,
                                            GM.NOME_MARCA DescricaoMarca,
                                            VF.DES_FAMILIA DescricaoFamilia,
                                            VCB.DES_COMBUSTIVEL DescricaoCombustivel,
                                            NULL Placa,
                                            VP.REVENDA_ORIGEM RevendaOrigem,
                                            Case VP.SITUACAO When 0 then 'SOLICITADO' When 1 then 'ENCAMINHADO' end DescricaoSituacao,
                                            NULL Localizacao,
                                            0 DiasEstoque,
                                            0 PrecoConcessionaria,
                                            VM.PERCENTUAL_LUCRO PercentualLucro,
                                            NULL EdicaoModelo,
                                            NULL TipoPintura,
                                            VM.FRETE_VENDA FreteVenda,
                                            VM.VAL_SEGURO ValSeguro,
                                            NULL FormulaCusteio,
                                            VP.VAL_PEDIDO ValCompra,
                                            (" + CNPUtils.MontaSQLTop(@"VP0.PROPOSTA From VEI_PROPOSTA VP0 
                                                                    Where VP0.EMPRESA = VP.EMPRESA
                                                                        and VP0.PEDIDO = VP.PEDIDO
                                                                        and VP0.SITUACAO in ('2', '5')", base.DbContext.IsOracle()) + @" order by PROPOSTA) Proposta,
                                            'S' PedidoBD
                                    From VEI_PEDIDO VP 
                                        inner join VEI_MODELO VM on 
                                            (VP.EMPRESA = VM.EMPRESA
                                                and VP.MODELO = VM.MODELO)
                                        inner join VEI_COR VC on
                                            (VP.EMPRESA = VC.EMPRESA
                                                and VP.COR = VC.COR)
                                        inner join GER_REVENDA GR on
                                            (VP.EMPRESA = GR.EMPRESA
                                                and VP.REVENDA_ORIGEM = GR.REVENDA)
                                        inner join VEI_FAMILIA VF on
                                            (VM.EMPRESA = VF.EMPRESA
                                                and VM.FAMILIA = VF.FAMILIA)
                                        inner join GER_MARCA GM on 
                                            (VF.MARCA = GM.MARCA)
                                        inner join VEI_COMBUSTIVEL VCB on
                                            (VP.COMBUSTIVEL = VCB.COMBUSTIVEL)
                                    Where VP.SITUACAO in (0, 1)";

        string sqlResult = "";

        #endregion

        #region Estoque

        // Stock query. It joins OFI_FICHA_SEGUIMENTO by chassis for year, model, color, plate and
        // km, and keeps only situations whose LOCALIZACAO is 'E'. Quilometragem prefers the
        // current km of that record over the vehicle's stored value. PrecoPublico and DiasEstoque
        // from this query are replaced in the loop after execution. MontaSQLTop receives the
        // database kind, so the single-proposal subquery uses matching row-limit syntax.
        sqlResult = @"    Select  VV.VEICULO Veiculo,
                                        NULL PedidoFabrica,
                                        VV.NOVO_USADO NovoBD,
                                        VV.CHASSI Chassi,
                                        OFS.ANO_FABRICACAO AnoFabricacao,
                                        OFS.ANO_MODELO AnoModelo,
                                        VV.RESERVADO ReservadoBD,
                                        OFS.MODELO Modelo,
                                        VM.DES_MODELO DescricaoModelo,
                                        VM.PRECO_PUBLICO PrecoPublico,
                                        Coalesce(OFS.KM_ATUAL, VV.QUILOMETRAGEM) Quilometragem,
                                        VV.DTA_FIM_RESERVA DtaFimReserva,
                                        VC.DES_COR DescricaoCor,
                                        GR.RAZAO_SOCIAL RazaoSocialRevenda,
                                        VV.DTA_VENDA DtaVenda,
                                        VV.DTA_INICIO_CORRECAO DtaInicioCorrecao,
                                        VV.DTA_FAT_FABRICA DtaFatFabrica,
                                        VV.DTA_ENTRADA DtaEntrada,
                                        OFS.PACOTE Pacote,
                                        VV.EMPRESA,
                                        GM.NOME_MARCA DescricaoMarca,
                                        VF.DES_FAMILIA DescricaoFamilia,
                                        VCB.DES_COMBUSTIVEL DescricaoCombustivel,
                                        OFS.PLACA Placa,
                                        VV.REVENDA_ORIGEM RevendaOrigem,
                                        VS.DES_SITUACAO DescricaoSituacao,
                                        VV.LOCALIZACAO Localizacao,
                                        0 DiasEstoque,
                                        VV.PRECO_CONCESSIONARIA PrecoConcessionaria,
                                        VM.PERCENTUAL_LUCRO PercentualLucro,
                                        OFS.EDICAO EdicaoModelo,
                                        OFS.TIPO_PINTURA TipoPintura,
                                        VM.FRETE_VENDA FreteVenda,
                                        VM.VAL_SEGURO ValSeguro,
                                        VV.FORMULA FormulaCusteio,
                                        VV.VAL_COMPRA ValCompra,
                                        (" + CNPUtils.MontaSQLTop(@"VP.PROPOSTA From VEI_PROPOSTA VP 
                                                                    Where VP.EMPRESA = VV.EMPRESA
                                                                        and VP.VEICULO = VV.VEICULO
                                                                        and VP.SITUACAO in ('2', '5')", base.DbContext.IsOracle()) + @") Proposta,
                                        'N' PedidoBD
                                From VEI_VEICULO VV
                                    inner join OFI_FICHA_SEGUIMENTO OFS on
                                        (VV.CHASSI = OFS.CHASSI)
                                    inner join VEI_MODELO VM on
                                        (OFS.EMPRESA = VM.EMPRESA
                                            and OFS.MODELO = VM.MODELO)
                                    inner join VEI_COR VC on
                                        (OFS.EMPRESA = VC.EMPRESA
                                            and OFS.COR = VC.COR)
                                    inner join GER_REVENDA GR on
                                        (VV.EMPRESA = GR.EMPRESA
                                            and VV.REVENDA_ORIGEM = GR.REVENDA)
                                    inner join VEI_FAMILIA VF on
                                        (VM.EMPRESA = VF.EMPRESA
                                            and VM.FAMILIA = VF.FAMILIA)
                                    inner join GER_MARCA GM on
                                        (VF.MARCA = GM.MARCA)
                                    inner join VEI_COMBUSTIVEL VCB on
                                        (OFS.COMBUSTIVEL = VCB.COMBUSTIVEL)
                                    inner join VEI_SITUACAO VS on
                                        (VV.EMPRESA = VS.EMPRESA
                                            and VV.SITUACAO = VS.SITUACAO)
                                Where VS.LOCALIZACAO = 'E' ";

        #endregion

        #endregion

        #region Filtros e Ordenação

        // Applies only to the stock query. Order rows are always 'N', so they stay in the union
        // for any value other than 'U'.
        if (filtro.DadosAdicionais.NovoUsado != null)
        {
            sqlResult += " and VV.NOVO_USADO = :NovoUsado";
            comFiltro = filtro.DadosAdicionais.NovoUsado != 'U';
        }

        // A null or empty Marca adds no condition to either query.
        sqlResult += filtro.DadosAdicionais.Marca == string.Empty || filtro.DadosAdicionais.Marca == null ? "" : " and GM.MARCA = :Marca";

        sqlPedido += filtro.DadosAdicionais.Marca == string.Empty || filtro.DadosAdicionais.Marca == null ? "" : " and GM.MARCA = :Marca";

        if (filtro.DadosAdicionais.Familia > 0)
        {
            sqlResult += " and VF.FAMILIA = :Familia";
            sqlPedido += " and VF.FAMILIA = :Familia";
        }

        // A year bound of zero or less means no limit. Min and max are set independently, so a min
        // above the max matches no rows.
        if (filtro.DadosAdicionais.AnoModeloMin > 0)
        {
            sqlResult += " and OFS.ANO_MODELO >= :AnoModeloMin";
            sqlPedido += " and VP.ANO_MODELO >= :AnoModeloMin";
        }

        if (filtro.DadosAdicionais.AnoModeloMax > 0)
        {
            sqlResult += " and OFS.ANO_MODELO <= :AnoModeloMax";
            sqlPedido += " and VP.ANO_MODELO <= :AnoModeloMax";
        }

        // Order rows carry mileage 0 and no plate, so this filter and the plate filter apply to
        // stock only and remove orders from the union.
        if (filtro.DadosAdicionais.Quilometragem > 0)
        {
            sqlResult += " and Coalesce(OFS.KM_ATUAL, VV.QUILOMETRAGEM) <= :Quilometragem";
            comFiltro = false;
        }

        if (filtro.DadosAdicionais.FinalPlacas?.Count > 0)
        {
            // Compares the substring expression that MontaSubString builds for the current
            // database against the FinalPlacas list.
            sqlResult += $@" and {CNPUtils.MontaSubString("OFS.PLACA", "7", "1", base.DbContext.IsOracle())} in :FinalPlacas";
            comFiltro = false;
        }

        if (!string.IsNullOrEmpty(filtro.DadosAdicionais.Modelo))
        {
            // The condition text is added to both queries before the parameter value changes.
            sqlResult += " and (VM.MODELO like :Modelo or VM.DES_MODELO like :Modelo)";
            sqlPedido += " and (VM.MODELO like :Modelo or VM.DES_MODELO like :Modelo)";

            // The value becomes an uppercased contains-pattern checked against both code and
            // description, e.g. "gol" becomes "%GOL%".
            filtro.DadosAdicionais.Modelo = "%" + filtro.DadosAdicionais.Modelo.ToUpper() + "%";
        }

        if (!string.IsNullOrEmpty(filtro.DadosAdicionais.Combustivel))
        {
            sqlResult += " and VCB.COMBUSTIVEL = :Combustivel";
            sqlPedido += " and VCB.COMBUSTIVEL = :Combustivel";
        }

        //Situacoes
        if (filtro.DadosAdicionais.Situacoes?.Count > 0)
        {
            // Stock rows use the codes as given through :Situacoes. Orders only have situations 0
            // and 1, so only the strings "0" and "1" carry over, inlined as integers: ["0","5"]
            // gives VP.SITUACAO in (0). If neither string is present, the order query keeps its
            // base (0, 1) filter.
            sqlResult += " and VS.SITUACAO in :Situacoes";

            List<int> pedidoSituacoes = new List<int>();

            if (filtro.DadosAdicionais.Situacoes.Contains("0"))
            {
                pedidoSituacoes.Add(0);
            }
            if (filtro.DadosAdicionais.Situacoes.Contains("1"))
            {
                pedidoSituacoes.Add(1);
            }

            if (pedidoSituacoes.Count > 0)
                sqlPedido += $" and VP.SITUACAO in ({string.Join(',', pedidoSituacoes)})";
        }

        // Each checked option adds one alternative. The alternatives are joined with or and
        // wrapped in a single parenthesized and, so Disponivel plus Reservado gives "and ((free)
        // or (reserved))". With nothing checked, neither query changes. Orders have no RESERVADO
        // column, so a null reservation end counts as not reserved.
        if (filtro.DadosAdicionais.Disponibilidades != null)
        {
            string sqlWhere = string.Empty, sqlWherePedido = string.Empty;

            if (filtro.DadosAdicionais.Disponibilidades.Disponivel)
            {
                // Available means the vehicle is not reserved or its reservation has ended, and it
                // has no proposal in situation 2 or 5. The Vendido clause below is the exact
                // opposite of this proposal test.
                sqlWhere += $@"((VV.RESERVADO = 'N' or VV.DTA_FIM_RESERVA <= :DtaFimReserva)
                        and not exists ({CNPUtils.MontaSQLTop($@"1 From VEI_PROPOSTA VP1 
                                                                   Where VV.EMPRESA = VP1.EMPRESA 
                                                                    and VV.VEICULO = VP1.VEICULO 
                                                                    and VP1.SITUACAO in ('2', '5')", base.DbContext.IsOracle())}))";
                sqlWherePedido += $@"((VP.DTA_FIM_RESERVA is null or VP.DTA_FIM_RESERVA <= :DtaFimReserva)
                        and not exists ({CNPUtils.MontaSQLTop($@"1 From VEI_PROPOSTA VP1 
                                                                   Where VP.EMPRESA = VP1.EMPRESA 
                                                                    and VP.PEDIDO = VP1.PEDIDO 
                                                                    and VP1.SITUACAO in ('2', '5')", base.DbContext.IsOracle())}))";
            }

            if (filtro.DadosAdicionais.Disponibilidades.Reservado)
            {
                sqlWhere += (!string.IsNullOrEmpty(sqlWhere) ? " or " : "") + $"(VV.RESERVADO =  'S' and VV.DTA_FIM_RESERVA > :DtaFimReserva)";
                sqlWherePedido += (!string.IsNullOrEmpty(sqlWherePedido) ? " or " : "") + $"(VP.DTA_FIM_RESERVA > :DtaFimReserva)";
            }

            if (filtro.DadosAdicionais.Disponibilidades.Vendido)
            {
                sqlWhere += (!string.IsNullOrEmpty(sqlWhere) ? " or " : "") + $@"
                        (exists ({CNPUtils.MontaSQLTop($@"1 From VEI_PROPOSTA VP2
                                                            Where VV.EMPRESA = VP2.EMPRESA 
                                                                    and VV.VEICULO = VP2.VEICULO 
                                                                    and VP2.SITUACAO in ('2', '5')", base.DbContext.IsOracle())}))";
                sqlWherePedido += (!string.IsNullOrEmpty(sqlWherePedido) ? " or " : "") + $@"
                        (exists ({CNPUtils.MontaSQLTop($@"1 From VEI_PROPOSTA VP2
                                                            Where VP.EMPRESA = VP2.EMPRESA 
                                                                    and VP.PEDIDO = VP2.PEDIDO 
                                                                    and VP2.SITUACAO in ('2', '5')", base.DbContext.IsOracle())}))";
            }

            if(!string.IsNullOrEmpty(sqlWhere))
            {
                sqlResult += $" and ({sqlWhere})";
            }

            if(!string.IsNullOrEmpty(sqlWherePedido))
            {
                sqlPedido += $" and ({sqlWherePedido})";
            }
        }

        // Set before the parameters are built from DadosAdicionais, so every :DtaFimReserva in
        // both queries binds the current moment.
        filtro.DadosAdicionais.DtaFimReserva = DateTime.Now;
        // Builds the final stock SQL and its parameter values from DadosAdicionais. Filiais and
        // Disponibilidades are named in the first list, and Filiais is mapped onto VV.EMPRESA and
        // VV.REVENDA_ORIGEM. The returned Valores are the only parameters sent for the whole
        // union, which is why both queries share parameter names.
        var sqlFormatado = CNPUtilsInfra.MontaSQLParametrosDinamicos(sqlResult, filtro.DadosAdicionais, new List<string>
        {
            "Filiais",
            "Disponibilidades"
        }, filtro.DadosAdicionais.Filiais, new List<string>
        {
            "VV.EMPRESA",
            "VV.REVENDA_ORIGEM"
        });

        if (comFiltro)
        {
            // Only the Sql of this call is used: the branch restriction for orders, built on the
            // VP columns.
            var sqlPedidoFormatado = CNPUtilsInfra.MontaSQLParametrosDinamicos(filtro.DadosAdicionais.Filiais, new List<string>
            {
                "VP.EMPRESA",
                "VP.REVENDA_ORIGEM"
            });

            // The order query comes first in the text and the stock query follows, so the
            // paginator receives one combined statement.
            sqlFormatado.Sql = sqlPedido + $" and ({sqlPedidoFormatado.Sql})" +  " Union All " + sqlFormatado.Sql;
        }

        #endregion

        #region Execução da consulta

        // Pagina is forced to 0 when a price bound exists (see isPrecoMin). Every other request is
        // paged by the paginator itself.
        var request = new SQLPaginacaoRequest<object, Dapper.DynamicParameters>
        {
            Filtro = null,
            FiltrarTodos = filtro.FiltrarTodos,
            Pagina = isPrecoMin ? 0 : filtro.Pagina,
            ItensPorPagina = filtro.ItensPorPagina,
            DadosAdicionais = sqlFormatado.Valores
        };

        SQLPaginacaoResultado<VeiVeiculoEstoqueModel> resultado = new SQLPaginacao().SQLPaginationExecute<object, Dapper.DynamicParameters, VeiVeiculoEstoqueModel>(request, sqlFormatado.Sql, true, "Empresa, RevendaOrigem", true);

        foreach (var reg in resultado.Registros)
        {
            // Only rows whose Pedido is false are filled in. Order rows keep their SQL price and
            // DiasEstoque of 0, and get no Disponibilidade, optional items or photos here.
            if (!reg.Pedido)
            {
                #region Obtém Dados estoque

                // Parameters are fetched only when the company or dealer differs from the previous
                // stock row, so consecutive rows from the same dealer share one lookup.
                if (empresa != reg.Empresa || revenda != reg.RevendaOrigem)
                {
                    empresa = reg.Empresa;
                    revenda = reg.RevendaOrigem;
                    parametroEstoque = _veiParametroModulo.BuscaParametrosEstoque(empresa, revenda, false);
                }

                // Days are counted up to the sale date when the vehicle is sold, otherwise up to
                // now, from the date picked by the dealer's rule.
                reg.DiasEstoque = ObterDiasEstoque(parametroEstoque.DtaCalculoEstoque, reg.DtaVenda ?? DateTime.Now, reg.DtaInicioCorrecao, reg.DtaFatFabrica, reg.DtaEntrada);

                reg.PrecoPublico = _veiculoCompartilhadoModulo.CalculoValorVenda(reg.Empresa, reg.RevendaOrigem, reg.Novo ? parametroEstoque.ValVeiculoCR : '2', reg.Veiculo, DateTime.Now, parametroEstoque.UtilizaPrecoEdicao == 'S', parametroEstoque.UtilizaPrecoPacote == 'S'); //Calcula o valor publico com base nos parametros da empresa

                // Negative prices are clamped to zero before the price filter and sorting read
                // them.
                if (reg.PrecoPublico < 0)
                {
                    reg.PrecoPublico = 0;
                }

                // Position 0 is available, 1 reserved and 2 sold, matching the list order in
                // ObterDisponibilidade. A proposal takes priority over a reservation. A reserved
                // row whose end date is null or already past stays at 0.
                int posicaoDisponivel = 0;

                if (reg.Proposta > 0)
                {
                    posicaoDisponivel = 2;
                }
                else if (reg.Reservado)
                {
                    if (reg.DtaFimReserva != null)
                    {
                        if (DateTime.Now < (DateTime)reg.DtaFimReserva)
                        {
                            posicaoDisponivel = 1;
                        }
                    }
                }

                reg.Disponibilidade = ObterDisponibilidade(posicaoDisponivel);

                // Optional items and photos load here only when the caller asked for page 0.
                // Price-bound requests for later pages load them after slicing below; other later
                // pages get none.
                if (filtro.Pagina == 0)
                {
                    if (!string.IsNullOrEmpty(reg.Chassi))
                    {
                        reg.DescricaoOpcionais = _veiOpcionalModeloModulo.ObterListaOpcionalPub(reg.Chassi);

                        reg.FotosVeiculo = mobFotoCapaModulo.ObterListaFotosVeiculoEstoque(reg.Empresa, reg.Modelo, reg.Chassi);

                        if (reg.FotosVeiculo?.Count > 0)
                        {
                            // The first photo becomes the cover and the rest stay in the list. A
                            // single photo leaves an empty list.
                            reg.FotoCapa = reg.FotosVeiculo[0];
                            reg.FotosVeiculo = reg.FotosVeiculo.GetRange(1, reg.FotosVeiculo.Count - 1);
                        }
                    }
                }


                #endregion
            }
        }



        // Same test as isPrecoMin. Both bounds apply only when max exceeds min; otherwise only min
        // applies. For example, min 50000 with max 0 keeps rows at 50000 or more; min 0 with max
        // 80000 keeps 0 to 80000; min 90000 with max 80000 keeps rows at 90000 or more.
        if (filtro.DadosAdicionais.PrecoMax > 0 || filtro.DadosAdicionais.PrecoMin > 0)
        {
            if ((filtro.DadosAdicionais.PrecoMax ?? 0) > (filtro.DadosAdicionais.PrecoMin ?? 0))
            {
                resultado.Registros = resultado.Registros.FindAll(r => r.PrecoPublico >= (filtro.DadosAdicionais.PrecoMin ?? 0) && r.PrecoPublico <= (filtro.DadosAdicionais.PrecoMax ?? 0));
            }
            else
            {
                resultado.Registros = resultado.Registros.FindAll(r => r.PrecoPublico >= (filtro.DadosAdicionais.PrecoMin ?? 0));
            }
        }

        if (resultado.Registros?.Count > 0)
        {
            #region Ordenação

            // Ordenacao is compared against the enum's integer values, and Padrao shares the
            // MenorDias comparer. An unmatched value leaves rows in query order. List.Sort is not
            // stable, so rows that tie have no guaranteed relative order.
            switch (filtro.DadosAdicionais.Ordenacao)
            {
                case (int)eVeiVeiculoFiltroEstoqueOrdenacao.Padrao:
                case (int)eVeiVeiculoFiltroEstoqueOrdenacao.MenorDias:
                    //Menor dias em estoque
                    resultado.Registros.Sort(delegate (VeiVeiculoEstoqueModel r1, VeiVeiculoEstoqueModel r2)
                    {
                        if (r1.DiasEstoque > r2.DiasEstoque)
                            return -1;
                        if (r1.DiasEstoque < r2.DiasEstoque)
                            return 1;

                        return 0;
                    });

                    break;

                case (int)eVeiVeiculoFiltroEstoqueOrdenacao.Recentes:
                    //Maior ano modelo
                    resultado.Registros.Sort(delegate (VeiVeiculoEstoqueModel r1, VeiVeiculoEstoqueModel r2)
                    {
                        if (r1.AnoModelo > r2.AnoModelo)
                            return -1;
                        if (r1.AnoModelo < r2.AnoModelo)
                            return 1;

                        return 0;
                    });
                    break;

                case (int)eVeiVeiculoFiltroEstoqueOrdenacao.MenorQuilometragem:
                    //Menor km
                    resultado.Registros.Sort(delegate (VeiVeiculoEstoqueModel r1, VeiVeiculoEstoqueModel r2)
                    {
                        if (r1.Quilometragem > r2.Quilometragem)
                            return 1;
                        if (r1.Quilometragem < r2.Quilometragem)
                            return -1;

                        return 0;
                    });

                    break;

                case (int)eVeiVeiculoFiltroEstoqueOrdenacao.MaiorPreco:
                    //Maior preco
                    resultado.Registros.Sort(delegate (VeiVeiculoEstoqueModel r1, VeiVeiculoEstoqueModel r2)
                    {
                        if (r1.PrecoPublico > r2.PrecoPublico)
                            return 1;
                        if (r1.PrecoPublico < r2.PrecoPublico)
                            return -1;

                        return 0;
                    });
                    break;

                case (int)eVeiVeiculoFiltroEstoqueOrdenacao.MenorPreco:
                    //Menor preco
                    resultado.Registros.Sort(delegate (VeiVeiculoEstoqueModel r1, VeiVeiculoEstoqueModel r2)
                    {
                        if (r1.PrecoPublico > r2.PrecoPublico)
                            return -1;
                        if (r1.PrecoPublico < r2.PrecoPublico)
                            return 1;

                        return 0;
                    });

                    break;

                default:
                    break;
            }

            #endregion

            // Manual paging runs only for price-bound requests beyond page 0. A price-bound
            // request for page 0 returns every row that passed the price filter.
            if (isPrecoMin)
            {
                if (filtro.Pagina > 0)
                {
                    // The offset counts whole pages before the requested one. With page 3, 10 per
                    // page and 25 rows, the offset is 20, and since 20 + 10 ≥ 25 only 5 rows are
                    // taken. An offset at or beyond the row count returns an empty page early.
                    int pagina = (filtro.Pagina - 1) * filtro.ItensPorPagina, itensPorPagina = filtro.ItensPorPagina;

                    resultado.PaginaAtual = filtro.Pagina;

                    if (pagina >= resultado.Registros.Count)
                    {
                        resultado.Registros = new List<VeiVeiculoEstoqueModel>();
                        resultado.TotalRegistrosPaginaAtual = 0;
                        // TotalPaginas comes from the paginator's count before the price filter,
                        // so the navigation values here are derived from it.
                        resultado.BrirazoPagina = resultado.TotalPaginas;
                        resultado.PaginaAnterior = resultado.TotalPaginas - 1;

                        return resultado;
                    }

                    if (pagina + itensPorPagina >= resultado.Registros.Count)
                    {
                        itensPorPagina = resultado.Registros.Count - pagina;
                    }

                    resultado.Registros = resultado.Registros.GetRange(pagina, itensPorPagina);
                    // PaginaAnterior is 1 on the first page, TotalPaginas - 1 at or past the last
                    // page, and otherwise the current page minus one. BrirazoPagina is the current
                    // page plus one, capped at TotalPaginas.
                    resultado.PaginaAnterior = (resultado.PaginaAtual <= 1) ? 1 : (resultado.PaginaAtual >= resultado.TotalPaginas) ? resultado.TotalPaginas - 1 : resultado.PaginaAtual - 1;
                    resultado.BrirazoPagina = (resultado.PaginaAtual >= resultado.TotalPaginas) ? resultado.TotalPaginas : resultado.PaginaAtual + 1;
                    resultado.TotalRegistrosPaginaAtual = resultado.Registros.Count;

                    // Loads optional items and photos for the sliced page only, since the loop
                    // above skipped them for pages other than 0.
                    foreach (VeiVeiculoEstoqueModel reg in resultado.Registros)
                    {
                        if (!string.IsNullOrEmpty(reg.Chassi))
                        {
                            reg.DescricaoOpcionais = _veiOpcionalModeloModulo.ObterListaOpcionalPub(reg.Chassi);

                            reg.FotosVeiculo = mobFotoCapaModulo.ObterListaFotosVeiculoEstoque(reg.Empresa, reg.Modelo, reg.Chassi);

                            if (reg.FotosVeiculo?.Count > 0)
                            {
                                reg.FotoCapa = reg.FotosVeiculo[0];
                                reg.FotosVeiculo = reg.FotosVeiculo.GetRange(1, reg.FotosVeiculo.Count - 1);
                            }
                        }
                    }
                }
            }
        }

        return resultado;
        #endregion
    }

    /// <summary>
    /// Fills DisponibilidadeEstoque lazily, when it is null or empty, with Disponível, Reservado
    /// and Vendido at positions 0, 1 and 2. A position at or beyond the list length returns the
    /// freshly built Disponível object, which is not in the list. Each call builds that object even
    /// when the list already exists, and the list entries are shared between all rows that receive
    /// them.
    /// </summary>
    public VeiVeiculoEstoqueDisponibilidadeModel ObterDisponibilidade(int pPosicao)
    {
        VeiVeiculoEstoqueDisponibilidadeModel disponivel = new VeiVeiculoEstoqueDisponibilidadeModel
        {
            Descricao = "Disponível",
            Cor = "#397f15"
        };

        if (DisponibilidadeEstoque == null || (DisponibilidadeEstoque != null && DisponibilidadeEstoque.Count == 0))
        {
            DisponibilidadeEstoque = new List<VeiVeiculoEstoqueDisponibilidadeModel>
            {
                disponivel,
                new VeiVeiculoEstoqueDisponibilidadeModel
                {
                    Descricao = "Reservado",
                    Cor = "#d0c70f"
                },
                new VeiVeiculoEstoqueDisponibilidadeModel
                {
                    Descricao = "Vendido",
                    Cor = "#941e18"
                }
            };
        }

        if (pPosicao >= DisponibilidadeEstoque.Count)
        {
            return disponivel;
        }

        return DisponibilidadeEstoque[pPosicao];
    }

    /// <summary>
    /// Reads the vehicle's stored dates by company and vehicle code. The reference date is the sale
    /// date if set, then pDataRef, then now, and the result comes from the dealer-rule overload.
    /// </summary>
    public int ObterDiasEstoque(int pEmpresa, int pRevenda, string pVeiculo, DateTime? pDataRef)
    {
        var sqlExiste = @"Select DTA_VENDA DtaVenda,
                                   DTA_INICIO_CORRECAO DtaInicioCorrecao,
                                   DTA_FAT_FABRICA DtaFatFabrica,
                                   DTA_ENTRADA DtaEntrada
                            From VEI_VEICULO
                            Where EMPRESA = :Empresa and VEICULO = :Veiculo";

        var veiculo = DbContext.Obter<VeiVeiculoDatasEstoqueModel>(sqlExiste, new { Empresa = pEmpresa, Veiculo = pVeiculo });

        return ObterDiasEstoque(pEmpresa, pRevenda, veiculo.DtaVenda ?? pDataRef ?? DateTime.Now, veiculo.DtaInicioCorrecao, veiculo.DtaFatFabrica, veiculo.DtaEntrada);
    }

    /// <summary>
    /// Fetches the company and dealer's calculation rule through a new VeiParametroModulo on each
    /// call, then applies it.
    /// </summary>
    public int ObterDiasEstoque(int pEmpresa, int pRevenda, DateTime pDataRef, DateTime pDtaInicioCorrecao, DateTime pDtaFatFabrica, DateTime pDtaEntrada)
    {
        var parametro = new VeiParametroModulo().ObterDtaCalculoEstoque(pEmpresa, pRevenda);

        return ObterDiasEstoque(parametro, pDataRef, pDtaInicioCorrecao, pDtaFatFabrica, pDtaEntrada);
    }

    /// <summary>
    /// Rule "1" counts from the correction start, "2" from the factory invoice, and any other
    /// value, null included, from the entry date. TimeSpan.Days gives whole days truncated toward
    /// zero: a reference 36 hours after the chosen date gives 1. A reference earlier than that date
    /// gives a negative count.
    /// </summary>
    public int ObterDiasEstoque(string pCalculoEstoque, DateTime pDataRef, DateTime pDtaInicioCorrecao, DateTime pDtaFatFabrica, DateTime pDtaEntrada)
    {
        if (pCalculoEstoque == "1")
        {
            return (pDataRef - pDtaInicioCorrecao).Days;
        }
        else if (pCalculoEstoque == "2")
        {
            return (pDataRef - pDtaFatFabrica).Days;
        }
        else
        {
            return (pDataRef - pDtaEntrada).Days;
        }
    }

    /// <summary>
    /// Counts VEI_VEICULO rows with this code without an EMPRESA condition, so it returns true when
    /// the code exists in any company.
    /// </summary>
    public bool VerificaCadastroVeiculo(string veiculo)
    {
        string sqlcontagem = @" select count(VEICULO)
                                    from VEI_VEICULO
                                    where VEICULO = :veiculo";

        return DbContext.ObterScalar<int>(sqlcontagem, new { veiculo }) > 0;
    }
}
