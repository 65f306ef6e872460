/*
 * Searches vehicles that can leave stock, offers and prices fiscal transactions for a chosen
 * vehicle and client, validates the exit, and then records it. Pricing runs through
 * CalculaTotalDaNota, which chains CalculaTotalInicial, CalculaDescontoIR, CalculaPCC and
 * AtualizaTotalNota; ConsultaSaidaVeiculos and AlteraValor both feed it. ConfirmarSaidaDeVeiculo
 * creates a contact and returns its number, and FinalizacaoSaidaVeiculos reads parametros.Contato
 * to write the proposal, negotiation, additional data, cash-front entry, service record and
 * payments. Several steps stop by throwing a BeltaroException that carries a yes/no dialog; its
 * CampoPergunta names the request property read on a later call, so those methods run again from
 * the top once the answer is set. Within this class, only FinalizacaoSaidaVeiculos opens a
 * database transaction.
 */
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Interfaces.CRM;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Contabilidade.AtivoFixo;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas.Compartilhado;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.Veiculos;
using MelveLin.ExceptionManager;
using MelveLin.Contabilidade.Modulo.AtivoFixo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Faturamento.Modulos;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Seguranca;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using MelveLin.Veiculo.Modulo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Veiculos.Modulos
{
    public partial class SaidaVeiculosModulo : BaseModulo
    {
        public SaidaVeiculosModulo() : this(null) { }
        public SaidaVeiculosModulo(IMelveLinDbContext dbContext) : base(dbContext) { }
        /// <summary>
        /// Returns the same inherited DbContext instance that every query in this module goes
        /// through.
        /// </summary>
        public IMelveLinDbContext ConexaoTransacao
        { get { return DbContext; } }

        /// <summary>
        /// Builds one SQL over vehicle, follow-up sheet, model, color and situation, plus the
        /// vehicle's entry invoice (left joins), then adds filters. It fills reservation-client
        /// contact data and the transport mode, and computes optional items and note totals through
        /// ValidaOpcionaisSaidaVeiculos. It throws a 412 BeltaroException when no filter is given
        /// or when nothing is found, so callers never receive an empty list.
        /// </summary>
        public List<ConsultaSaidaVeiculosResult> ConsultaSaidaVeiculos(ParametrosConsultaSaidaVeiculosModel parametros)
        {
            // The transport-mode list is loaded once, before the query, and reused for every
            // returned row.
            var faturamentoModulo = new MelveLin.Faturamento.Modulo.FatViaTransporteModulo();
            var listaViaTransporte = faturamentoModulo.GetFatViaTransporte();

            // DataPSql needs the DBMS name to format the date literals that are written straight
            // into the WHERE text.
            var TypeDBMS = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";
            string where = "";
            // Vehicles whose situation has LOCALIZACAO 'V' are excluded. PrecoPublico is picked by
            // paint type, with one GetSqlPrecoPublico expression per branch. Fc counts cash-front
            // entries in situation 'A' or 'P' whose proposal points at this vehicle. MC, I, FTT
            // and CC come from the entry invoice, so their columns are null when the vehicle has
            // no linked entry note.
            string sql = $@" SELECT V.EMPRESA Empresa, 
                               V.DES_VEICULO DesVeiculo,
                               V.REVENDA_ORIGEM RevendaOrigem,
                               V.VEICULO Veiculo,
                               V.TRIBUTA_FRETE TributaFrete,
                               V.TRIBUTA_SEGURO TributaSeguro, 
                               V.TRIBUTA_VEICULO TributaVeiculo, 
                               V.TRIBUTA_OPCIONAIS TributaOpcionais, 
                               V.CHASSI Chassi,
                               V.NOVO_USADO NovoUsado,
                               V.SITUACAO Situacao,
                               V.OBSERVACAO_RESERVA ObservacaoReserva,
                               V.CLIENTE_RESERVA ClienteReserva,
                               V.VENDEDOR_RESERVA VendedorReserva,
                               V.DTA_FIM_RESERVA DtaFimReserva,
                               F.PLACA Placa,
                               F.ANO_FABRICACAO AnoFabricacao,
                               F.ANO_MODELO AnoModelo,
                               F.COMBUSTIVEL Combustivel,
                               M.DES_MODELO DesModelo,
                               M.PRECO_REPOSICAO PrecoReposicao,
                               C.DES_COR DesCor,
                               CASE F.TIPO_PINTURA 
                   WHEN 'M' THEN {GetSqlPrecoPublico("M")}
                   WHEN 'P' THEN {GetSqlPrecoPublico("P")}
                   WHEN 'E' THEN {GetSqlPrecoPublico("E")}
                   ELSE  {GetSqlPrecoPublico(null)}
                 END PrecoPublico,
                 V.LOCALIZACAO,
                 MC.ICMS_DESONERADO IcmsDesonerado, MC.MOTIVO_DESONERACAO MotivoDesoneracao, MC.ICMSDESONERADO_DESCONTADONOTA IcmsdesoneradoDescontadonota, MC.SOMA_IPI_BASE_ICMS,
                 S.DES_SITUACAO DesSituacao, S.LOCALIZACAO SitLocalizacao, F.PACOTE Pacote,
                 I.VAL_IPI, I.VAL_TOTAL ValTotal, I.VAL_DESCONTO ValDesconto, I.VAL_OPCIONAIS ValOpcionais,
                 I.VAL_FRETE ValFrete, I.VAL_SEGURO ValSeguro, I.VAL_ENCARGOS_FINANCEIROS ValEncargosFinanceiros,
                 I.VAL_BASE_ICMS_RETIDO ValBaseIcmsRetido, I.VAL_ICMS_RETIDO ValIcmsRetido, I.BC_OPER_PROPRIA BcOperPropria, 
                 S.DISP_OUTRA_SAIDA DispOutraSaida, MC.SOMA_ICMS_RETIDO SomaIcmsRetido, I.VAL_BASE_IPI ValBaseIpi, FTT.SUBTIPO_TRANSACAO SubtipoEntrada, MC.CLIENTE ClienteEntrada,
                 MC.NUMERO_NOTA_FISCAL NumeroNotaFiscal, MC.TIPO_TRANSACAO TipoTransacao, MC.DTA_ENTRADA_SAIDA, MC.CLIENTE ClienteEntrada,
                 (SELECT COUNT(*) FROM FAT_FRENTE_CAIXA FC, VEI_PROPOSTA PP
                   WHERE FC.EMPRESA = PP.EMPRESA
                     AND FC.REVENDA = PP.REVENDA
                     AND FC.CONTATO = PP.CONTATO
                     AND FC.EMPRESA = V.EMPRESA
                     AND FC.SITUACAO IN ('A','P')
                     AND PP.VEICULO = V.VEICULO) Fc, 
                 CC.REFERE_OUTRA_NF, CC.CONTATO_CANCEL_INDEVIDA
            FROM VEI_VEICULO V
                 INNER JOIN (select CHASSI, PLACA, ANO_FABRICACAO, ANO_MODELO, COMBUSTIVEL, EDICAO, PACOTE, TIPO_PINTURA
                    from OFI_FICHA_SEGUIMENTO) F ON (V.CHASSI = F.CHASSI) 
                 INNER JOIN VEI_MODELO M ON
                       (V.EMPRESA = M.EMPRESA AND
                        V.MODELO  = M.MODELO)
                 INNER JOIN VEI_COR C ON
                       (V.EMPRESA  = C.EMPRESA AND
                        V.COR      = C.COR)
                 INNER JOIN VEI_SITUACAO S ON 
                       (V.EMPRESA  = S.EMPRESA AND
                        V.SITUACAO = S.SITUACAO)
                 LEFT OUTER JOIN VEI_MODELO_PRECO MP ON
                       (MP.EMPRESA = V.EMPRESA AND
                        MP.MODELO  = V.MODELO AND
                        MP.REVENDA = V.REVENDA_ORIGEM)
                 LEFT OUTER JOIN FAT_MOVIMENTO_CAPA MC ON
                       (V.EMPRESA_NFENTRADA        = MC.EMPRESA AND
                        V.REVENDA_NFENTRADA        = MC.REVENDA AND
                        V.NUMERO_NOTA_NFENTRADA    = MC.NUMERO_NOTA_FISCAL AND
                        V.SERIE_NOTA_NFENTRADA     = MC.SERIE_NOTA_FISCAL AND
                        V.TIPO_TRANSACAO_NFENTRADA = MC.TIPO_TRANSACAO AND
                        V.CONTADOR_NFENTRADA       = MC.CONTADOR)
                 LEFT OUTER JOIN FAT_MOVIMENTO_VEICULO I ON
                       (V.EMPRESA_NFENTRADA        = I.EMPRESA AND
                        V.REVENDA_NFENTRADA        = I.REVENDA AND
                        V.NUMERO_NOTA_NFENTRADA    = I.NUMERO_NOTA_FISCAL AND
                        V.SERIE_NOTA_NFENTRADA     = I.SERIE_NOTA_FISCAL AND
                        V.TIPO_TRANSACAO_NFENTRADA = I.TIPO_TRANSACAO AND
                        V.CONTADOR_NFENTRADA       = I.CONTADOR AND
                        V.VEICULO                  = I.VEICULO)
                 LEFT OUTER JOIN FAT_TIPO_TRANSACAO FTT ON
                       (MC.TIPO_TRANSACAO = FTT.TIPO_TRANSACAO)
                 LEFT OUTER JOIN VEI_MODELO_EDICAO E ON
                       (E.EMPRESA = M.EMPRESA AND
                        E.MODELO  = M.MODELO AND
                        E.ANO_MODELO = F.ANO_MODELO AND
                        E.EDICAO  = F.EDICAO)
                 LEFT OUTER JOIN (select EMPRESA, REVENDA, CONTATO, REFERE_OUTRA_NF,
                                         CONTATO_CANCEL_INDEVIDA from CAC_CONTATO) CC ON 
                       (CC.EMPRESA = MC.EMPRESA AND
                        CC.REVENDA = MC.REVENDA AND
                        CC.CONTATO = MC.CONTATO)
           WHERE V.EMPRESA  = :Empresa
             AND S.LOCALIZACAO <> 'V'";//Não trazer CARROS SAIDOS - EXCETO CONTROLE INTERNO)
            // Each filter appends text only; values go in as named parameters whose names must
            // match the properties of the anonymous object passed to ObterLista below.
            if (!string.IsNullOrEmpty(parametros.Codigo))
            { where = where + " AND V.VEICULO = :Codigo "; }
            if (!string.IsNullOrEmpty(parametros.Placa))
            { where = where + " AND F.PLACA = :Placa"; }
            // LIKE receives the value unchanged, so any wildcards must already be part of Modelo,
            // Cor or Chassi; without them the LIKE acts as an equality test.
            if (!string.IsNullOrEmpty(parametros.Modelo))
            { where = where + " AND M.DES_MODELO LIKE :Modelo"; }
            if (!string.IsNullOrEmpty(parametros.Cor))
            { where = where + " AND C.DES_COR LIKE :Cor"; }
            if (!string.IsNullOrEmpty(parametros.Chassi))
            { where = where + " AND V.CHASSI LIKE :Chassi"; }
            // Situacao is a comma-separated list that CNPUtils.RetornaFiltroStringParaIn turns
            // into the IN list text. Unlike the other filters, it is not bound as a parameter.
            if (!string.IsNullOrEmpty(parametros.Situacao))
            { where = where + " AND S.SITUACAO IN ( " + CNPUtils.RetornaFiltroStringParaIn(parametros.Situacao, ',') + " )"; }
            // Both date bounds test the entry invoice date. A vehicle with no linked entry note
            // has a null MC.DTA_ENTRADA_SAIDA, so it is dropped whenever either date is given.
            if (parametros.DataInicio.HasValue)
            {
                where = where + " AND MC.DTA_ENTRADA_SAIDA >= " + CNPUtils.DataPSql(parametros.DataInicio, TypeDBMS);
            }
            if (parametros.DataFim.HasValue)
            {
                where = where + " AND MC.DTA_ENTRADA_SAIDA <= " + CNPUtils.DataPSql(parametros.DataFim, TypeDBMS);
            }
            if (!string.IsNullOrEmpty(parametros.TipoTransacao))
            { where = where + " AND MC.TIPO_TRANSACAO = :TipoTransacao"; }
            if (parametros.Fornecedor != null)
            { where = where + " AND MC.CLIENTE = :Fornecedor"; }
            // Empresa is always bound but does not count as a filter; at least one of the optional
            // fields must be filled, otherwise the search stops with HTTP code 412.
            if (string.IsNullOrEmpty(where))
            {
                throw new BeltaroException("Nenhuma opção do filtro foi preenchida. Utilize os campos da tela para filtrar os registros desejados.", null, 412);
            }
            else
            {
                sql += where;
            }

            // Empresa is bound for the mandatory :Empresa. The other properties feed only the
            // placeholders that were actually appended.
            var veiculos = DbContext.ObterLista<ConsultaSaidaVeiculosResult>(sql, new
            {
                parametros.Empresa,
                parametros.Codigo,
                parametros.Placa,
                parametros.Modelo,
                parametros.Cor,
                parametros.Chassi,
                parametros.TipoTransacao,
                parametros.Fornecedor,
            });

            // An empty result is reported as an exception rather than returned, so callers do not
            // need to handle an empty list.
            if (!veiculos.Any())
                throw new BeltaroException("Nenhum registro foi encontrado para as opções informadas.", null, 412);

            foreach (var veiculo in veiculos)
            {
                // The same first entry of the transport list is assigned to every vehicle; when
                // the list is empty, ViaTransporte is left as the query returned it.
                var viaTransporte = listaViaTransporte.FirstOrDefault();
                if (viaTransporte != null)
                    veiculo.ViaTransporte = viaTransporte.ViaTransporte;

                // Only reserved vehicles trigger a client lookup, one call per row. Phone and name
                // fields stay unset when the lookup returns null.
                if (veiculo.ClienteReserva != null)
                {
                    var dadosPessoais = new FatClienteModulo().ObterClienteSimplificado(veiculo.ClienteReserva.Value);

                    if (dadosPessoais != null)
                    {
                        veiculo.DDDTelefoneReserva = dadosPessoais.DDDTelefone;
                        veiculo.TelefoneReserva = dadosPessoais.Telefone;
                        veiculo.RamalReserva = dadosPessoais.Ramal;
                        veiculo.CelularReserva = dadosPessoais.Celular;
                        veiculo.NomeClienteReserva = dadosPessoais.Nome;
                    }
                }
            }

            // Optional items and the note total are added last, after the reservation data, using
            // the filter's Empresa and Revenda for the total calculation.
            veiculos = ValidaOpcionaisSaidaVeiculos(veiculos, parametros.Empresa, parametros.Revenda);

            return veiculos;
        }

        /// <summary>
        /// Returns a SQL expression, not a value, for the vehicle's public price. It is meant to be
        /// embedded in ConsultaSaidaVeiculos, where aliases V, MP, E, M and MC exist. Sufixo is
        /// concatenated into column names, so it must be one of the paint codes used there, or null
        /// for no paint surcharge.
        /// </summary>
        public string GetSqlPrecoPublico(string Sufixo)
        {
            // Subquery for the latest invoice total. It takes the total of a finalized (STATUS
            // 'F') note of transaction type 'E' with subtype 'D' for this vehicle, whose date
            // equals the vehicle's most recent finalized movement date. If several notes share
            // that date, the scalar subquery can return more than one row.
            var SqlUltimaNota = $@"
                             ( SELECT FMC.TOT_NOTA_FISCAL FROM FAT_MOVIMENTO_CAPA FMC                                     
                               JOIN FAT_MOVIMENTO_VEICULO FMV                                                             
                                 ON (                                                                                    
                                       FMV.EMPRESA            = FMC.EMPRESA            AND                                
                                       FMV.REVENDA            = FMC.REVENDA            AND                                
                                       FMV.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL AND                                
                                       FMV.SERIE_NOTA_FISCAL  = FMC.SERIE_NOTA_FISCAL  AND                                
                                       FMV.TIPO_TRANSACAO     = FMC.TIPO_TRANSACAO     AND                                
                                       FMV.CONTADOR           = FMC.CONTADOR                                              
                                    )                                                                                    
                                JOIN FAT_TIPO_TRANSACAO FTT                                                              
                                             ON (                                                                        
                                                  FTT.TIPO_TRANSACAO    = FMC.TIPO_TRANSACAO AND                          
                                                  FTT.TIPO              = 'E'              AND                          
                                                  FTT.SUBTIPO_TRANSACAO = 'D'                                           
                                                )                                                                         
                                WHERE
                                  FMC.EMPRESA = V.EMPRESA  AND
                                  FMC.STATUS = 'F'      AND                                                         
                                  FMV.VEICULO = V.VEICULO  AND
                                  FMC.DTA_ENTRADA_SAIDA = (SELECT
                                                               MAX(FMC2.DTA_ENTRADA_SAIDA)
                                                            FROM FAT_MOVIMENTO_CAPA FMC2
                                                            JOIN FAT_MOVIMENTO_VEICULO FMV2
                                                             ON(
                                                                   FMV2.EMPRESA = FMC2.EMPRESA            AND
                                                                   FMV2.REVENDA = FMC2.REVENDA            AND
                                                                   FMV2.NUMERO_NOTA_FISCAL = FMC2.NUMERO_NOTA_FISCAL AND
                                                                   FMV2.SERIE_NOTA_FISCAL = FMC2.SERIE_NOTA_FISCAL  AND
                                                                   FMV2.TIPO_TRANSACAO = FMC2.TIPO_TRANSACAO     AND
                                                                   FMV2.CONTADOR = FMC2.CONTADOR
                                                               )
                                                            WHERE
                                                              FMV2.EMPRESA = FMV.EMPRESA   AND
                                                              FMV2.VEICULO = FMV.VEICULO   AND
                                                              FMC2.STATUS = 'F' )) ";

            // COALESCE takes the first strictly positive price, in this order: the model price for
            // the origin dealer (MP), the model-edition price (E), the model price (M), the entry
            // invoice total (MC), and the latest-note subquery; 0 if none. For example, MP 0, E
            // null and M 95000 yields 95000, because zero and null are both turned into null by
            // the CASE.
            var SqlPreco = $@"COALESCE(
                        case when (MP.PRECO_PUBLICO   > 0) then MP.PRECO_PUBLICO   else null end,
                        case when (E.PRECO_PUBLICO    > 0) then E.PRECO_PUBLICO    else null end,
                        case when (M.PRECO_PUBLICO    > 0) then M.PRECO_PUBLICO    else null end,
                        case when (MC.TOT_NOTA_FISCAL > 0) then MC.TOT_NOTA_FISCAL else null end,
                        {SqlUltimaNota}, 0)";
            // With a paint code, a second COALESCE adds the first positive VAL_PINTURA_<code> from
            // MP, E or M (or 0). For "M" the columns become VAL_PINTURA_M on each alias.
            if (!string.IsNullOrEmpty(Sufixo))
            {
                SqlPreco += $@"+COALESCE(
                        case when (MP.VAL_PINTURA_{Sufixo} > 0) then MP.VAL_PINTURA_{Sufixo} else null end,
                        case when (E.VAL_PINTURA_{Sufixo} > 0) then E.VAL_PINTURA_{Sufixo} else null end,
                        case when (M.VAL_PINTURA_{Sufixo} > 0) then M.VAL_PINTURA_{Sufixo} else null end, 0)";
            }

            return SqlPreco;
        }

        /// <summary>
        /// For each vehicle, sums its optional items by chassis, optionally adds the package value
        /// to the public price, and computes TotalNota through CalculaTotalDaNota. It changes the
        /// list items in place and returns the same list.
        /// </summary>
        public List<ConsultaSaidaVeiculosResult> ValidaOpcionaisSaidaVeiculos(List<ConsultaSaidaVeiculosResult> listaVeiculos, int empresa, int revenda)
        {
            var parametro = new VeiParametroModulo();

            foreach (var item in listaVeiculos)
            {
                decimal precoPublico = 0;
                decimal totalOpcional = 0;
                // Stock parameters are read per vehicle using its own Empresa and origin dealer,
                // not the method's empresa/revenda arguments; the false argument is passed as is.
                VeiParametroEstoque dadosParametroEstoque = parametro.BuscaParametrosEstoque(item.Empresa, item.RevendaOrigem, false);
                var veiculoOpcionalModulo = new VeiOpcionalModeloModulo();
                // The optional items come from a separate lookup by chassis. Their sum replaces
                // the query's ValOpcionais only when positive (see below).
                var opcionais = veiculoOpcionalModulo.RetornaOpcionaisSaidaVeiculos(item.Chassi);
                foreach (var opcional in opcionais)
                {
                    totalOpcional += opcional.ValOpcional;
                }
                precoPublico = item.PrecoPublico;

                // When UtilizaPrecoPacote is 'S', the package value for item.Pacote is added; with
                // a public price of 90000 and a package of 3000, precoPublico becomes 93000.
                if (dadosParametroEstoque.UtilizaPrecoPacote == 'S')
                {
                    precoPublico += new VeiculoCompartilhadoModulo().BuscaValorPacote(empresa, item.Pacote);
                }
                // A zero sum keeps the ValOpcionais that came from the entry invoice row, so
                // vehicles without registered optional items keep the invoice value.
                if (totalOpcional > 0)
                {
                    item.ValOpcionais = totalOpcional;
                }

                // This model carries only the vehicle value and optional items. Frete, seguro, IPI
                // and the other fields are not set here, so the note total depends only on these
                // fields and the client-based deductions.
                AlteraValorTotalSaidaVeiculosModel alteraTotalNota = new AlteraValorTotalSaidaVeiculosModel
                {
                    Empresa = empresa,
                    Revenda = revenda,
                    ValorVeiculo = item.PrecoPublico,
                    Opcionais = item.ValOpcionais
                };

                item.PrecoPublico = precoPublico;
                // CodCliente is not set on this model, so the PCC step inside CalculaTotalDaNota,
                // which needs CodCliente > 0, is not applied for these rows.
                var resultadoAlteraTotalNota = CalculaTotalDaNota(alteraTotalNota);
                item.TotalNota = resultadoAlteraTotalNota.TotalNota;
            };


            return listaVeiculos;
        }
        /// <summary>
        /// Runs the note total pipeline: initial total from the value fields, the income-tax
        /// deduction, PIS/COFINS/CSLL only when CodCliente &gt; 0, and finally AtualizaTotalNota.
        /// CalculaDescontoIR also writes model.DescIR as a side effect.
        /// </summary>
        public ValorTotalSaidaVeiculosResult CalculaTotalDaNota(AlteraValorTotalSaidaVeiculosModel model)
        {
            var result = new ValorTotalSaidaVeiculosResult();

            result.TotalNota = CalculaTotalInicial(model);

            // The IR deduction is computed for every call, including CodCliente 0; it stays 0 when
            // no client is found or the client has no positive PctIrVeiculos.
            var DescIR = CalculaDescontoIR(model, result.TotalNota);

            if (model.CodCliente > 0)
            {
                result = CalculaPCC(model, result, model.Empresa, model.Revenda, result.TotalNota, model.ValorICMSRetido);
            }

            result = AtualizaTotalNota(result, model, result.TotalNota, DescIR, result.TotalPCC);

            return result;
        }

        /// <summary>
        /// Adds the vehicle value, optional items, freight, insurance, financial charges, IPI and
        /// FCP-ST, then subtracts the discount. For example, 80000 + 5000 + 1000 + 0 + 0 + 0 + 0 −
        /// 2000 = 84000. When DescontarValorICMSDesoneradoNota is set, ValIcmsDesonerado is also
        /// subtracted; 3000 gives 81000.
        /// </summary>
        public decimal CalculaTotalInicial(AlteraValorTotalSaidaVeiculosModel model)
        {
            decimal Total_Inicial;

            Total_Inicial = model.ValorVeiculo + model.Opcionais + model.Frete + model.Seguro + model.Encargos + model.Ipi + model.ValorFcpSt - model.Desconto;

            if (model.DescontarValorICMSDesoneradoNota)
            {
                Total_Inicial -= model.ValIcmsDesonerado;
            }

            return Total_Inicial;
        }

        /// <summary>
        /// The withholding is the client's PctIrVeiculos percent of totalNota, rounded to 2
        /// decimals. For example, 84000 at 1.5% gives 1260.00. It is dropped to 0 when below the
        /// dealer's ValorMinimoReterIrrf, which defaults to 0 when the dealer data is missing.
        /// </summary>
        public decimal CalculaDescontoIR(AlteraValorTotalSaidaVeiculosModel model, decimal totalNota)
        {
            Double DescIR_Pct;
            var cliente = new FatClienteModulo().GetFatCliente(model.CodCliente);
            var valorMinimoReterIrrf = GerRevendaModulo.RetornaDadosPecas(model.Empresa, model.Revenda)?.ValorMinimoReterIrrf ?? 0;
            decimal DescIR_Valor = 0;

            if (cliente != null)
            {
                if (cliente.PctIrVeiculos.HasValue && cliente.PctIrVeiculos > 0)
                {
                    DescIR_Pct = cliente.PctIrVeiculos ?? 0;
                    DescIR_Valor = Math.Round(totalNota * (decimal)(DescIR_Pct / 100), 2);
                }
            }

            // A positive amount under the minimum is cleared. With a minimum of 2000, the 1260.00
            // above becomes 0; with a minimum of 1000 it stays 1260.00.
            if (DescIR_Valor < valorMinimoReterIrrf)
            {
                if (DescIR_Valor > 0)
                    DescIR_Valor = 0;
            }

            // The result is also stored on the model, so callers that keep the model see DescIR
            // without using the return value.
            model.DescIR = DescIR_Valor;

            return DescIR_Valor;
        }

        /// <summary>
        /// Subtracts the IR and PCC deductions from the given total. For example, 84000 − 1260 − 0
        /// = 82740. It then sets DescIr and TotalNota on the same result object it returns.
        /// </summary>
        public ValorTotalSaidaVeiculosResult AtualizaTotalNota(ValorTotalSaidaVeiculosResult result, AlteraValorTotalSaidaVeiculosModel model, decimal totalNota, decimal descIR, decimal totalPCC)
        {
            totalNota = totalNota - descIR - totalPCC;

            if (model.SomaICMSRetidoNota)
            {
                if (model.ValorICMSRetido > 0)
                {
                    totalNota = result.TotalNota + model.ValorICMSRetido;
                }
            }

            result.DescIr = descIR;
            result.TotalNota = totalNota;
            return result;
        }

        /// <summary>
        /// The vehicle-value input is enabled only when the user passes the permission check for
        /// function 774; otherwise HabilitaValorVeiculo keeps its default.
        /// </summary>
        public ObterInputsSaidaVeiculosModel ObterInputsSaidaVeiculos(int Usuario)
        {
            var geral = new FuncoesGerais();
            var OBJ = new ObterInputsSaidaVeiculosModel();

            if (geral.PermissaoFuncao(Usuario, 774))
            {
                OBJ.HabilitaValorVeiculo = true;
            }

            return OBJ;
        }

        /// <summary>
        /// Lists the fiscal transactions (CFO references) a vehicle may use to leave for a given
        /// client, choosing the client UF, consumer-final flag and fiscal operation first. It
        /// returns an empty result, without error, when the vehicle is not found or already has a
        /// cash-front entry.
        /// </summary>
        public SaidaVeiculosTransacaoModel TransacaoSaidaVeiculos(ConsultaTransacoesModel parametros)
        {
            var resultado = new SaidaVeiculosTransacaoModel();

            var veiculo = new VeiVeiculoModulo().ObterVeiculo(parametros.Empresa, parametros.CodVeiculo);

            var ufRevenda = GerRevendaModulo.GetUF(parametros.Empresa, parametros.Revenda);

            var listaCodigosTributacao = new GerCodigoTributacaoModulo().ObterListaGerCodigoTributacao(parametros.Empresa, parametros.TributacaoVeiculo);

            var cliente = new FatClienteModulo().GetFatCliente(parametros.CodCliente);
            var acrescimoPartilha = GerRevendaModulo.GetAcrescimoPartilha(parametros.Empresa, parametros.Revenda);
            char consumidorFinal = 'N';

            // Vehicle, UF, tax codes, client and partilha flag are all looked up before this
            // check, so a missing vehicle still costs those queries.
            if (veiculo == null)
            {
                return resultado;
            }
            VeiPropostaModulo veiPropostaModulo = new VeiPropostaModulo();
            // A vehicle already tied to a cash-front entry gets no transactions, so the same
            // vehicle cannot be sent twice.
            if (veiPropostaModulo.VerificaFrenteCaixa(parametros.CodVeiculo, parametros.Empresa, parametros.Revenda))
            {
                return resultado;
            }

            string operacaoFiscal;
            // See ObterUFCliente: billing or delivery UF depending on EnderecoMala, falling back
            // to the dealer's UF.
            string ufCliente = ObterUFCliente(cliente, ufRevenda);
            // With partilha enabled and a client UF different from the dealer's, the presence
            // indicator is mandatory, because option 0 makes the code use the dealer's UF instead.
            if (acrescimoPartilha)
            {
                if (parametros.IndicadorPresenca == null && ufCliente != ufRevenda)
                {
                    throw new BeltaroException("UF do Cliente é de fora do Estado. Favor informar o indicador de presença!\nMuito Importante: Caso você escolha a opção <Operação Presencial>, será considerada a UF da sua Revenda, e Não a UF do cliente, para buscar a referência do CFO!");
                }
            }
            var clienteModulo = new FatClienteModulo();
            // The client's exit-transaction settings decide the consumer-final flag. A blank ' '
            // is kept as blank, and a null becomes 'N'. Only 'S' ticks the checkbox below.
            var transacaoSaida = clienteModulo.RetornaTransacaoSaidaVeiculos(parametros.CodCliente);
            if (transacaoSaida != null)
            {

                if (transacaoSaida.ConsumidorFinal != ' ')
                {
                    consumidorFinal = transacaoSaida.ConsumidorFinal ?? 'N';
                }
                else
                {
                    consumidorFinal = ' ';
                }
                // When the request has no presence indicator, the result suggests option 0.
                if (parametros.IndicadorPresenca == null)
                {
                    resultado.IndicadorPresenca = 0;
                }
            }
            if (consumidorFinal == 'S')
            {
                resultado.CheckBoxConsumidorFinal = true;
            }

            // Presence option 0 under partilha switches the UF used for the CFO search to the
            // dealer's own UF, matching the warning built in VerificaMensagemIndicaPresenca.
            if (parametros.IndicadorPresenca == 0 && acrescimoPartilha)
            {
                ufCliente = ufRevenda;
            }
            // The fiscal operation comes from the first tax code of the vehicle's taxation;
            // without a list, "X" is passed to the CFO search.
            if (listaCodigosTributacao != null)
            {
                operacaoFiscal = listaCodigosTributacao[0].OperacaoFiscal;
            }
            else
            {
                operacaoFiscal = "X";
            }

            var refCfoModulo = new MelveLin.Faturamento.Modulo.FatRefCodigoFiscalModulo();
            // The final transaction list is filtered by dealer, user, target UF, client category,
            // fiscal operation, new/used flag, vehicle taxation and the vehicle's fiscal position.
            var listaTransacoes = refCfoModulo.RetornaTransacoesDisponiveisSaidaVeiculos(parametros.Empresa, parametros.Revenda, parametros.Usuario, ufCliente, cliente.Categoria, operacaoFiscal, parametros.NovoUsado, parametros.TributacaoVeiculo, veiculo.PosicaoFiscal);
            resultado.ListaTransacoes = listaTransacoes;

            return resultado;
        }

        /// <summary>
        /// Validates the chosen transaction and sets which screen fields apply: vehicle value
        /// editable, devolution-note flags and the import question. It then delegates all value
        /// computation to AlteraValor. It may throw a confirmation dialog for
        /// PerguntaImportaICMSRetido and expects the answer on the next call.
        /// </summary>
        public TransacaoSaidaVeiculosResult RetornaTransacaoEscolhida(ListaTransacaoSaidaVeiculos model, ValoresVeiculosParaTransacaoModel modelInterface)
        {
            var geral = new FuncoesGerais();

            // Tells whether this transaction type requires asking about importing retained ICMS;
            // this is used only for transfers below.
            bool perguntaImporta = new FatTipoTransacaoModulo().PerguntaImportaIcmsRetido(model.TipoTransacao);

            var resultado = new TransacaoSaidaVeiculosResult();
            var modulo = new VeiVeiculoModulo();

            var veiculo = modulo.ObterVeiculo(modelInterface.Empresa, modelInterface.CodVeiculo);

            // A transfer whose client code equals the user code is rejected as a transfer to the
            // dealer itself; the check compares those two fields exactly as given.
            if (modelInterface.CodCliente == modelInterface.Usuario && model.SubtipoTransacao == "T")
            {
                throw new BeltaroException("Não é possível realizar uma transferência para a própria revenda.");
            }

            var funcaoesGeraisVeiculoModulo = new FuncoesGeraisVeiculoModulo();
            // Stops here when the vehicle has transactions linked that conflict with the chosen
            // type.
            funcaoesGeraisVeiculoModulo.VerificaTransacoesVinculadas(modelInterface.Empresa, veiculo.Veiculo, model.TipoTransacao);

            //Campo Valor do Veiculo
            if (model.Valorizacao != "M")
                resultado.CampoValorVeiculo = true;
            else if (geral.PermissaoFuncao(modelInterface.Usuario, 774))
                resultado.CampoValorVeiculo = true;
            else
                resultado.CampoValorVeiculo = false;

            // Exit transactions (Tipo "S") with subtype "D" mark the note as a devolution and
            // enable the import field.
            if (model.Tipo == "S" && model.SubtipoTransacao == "D")
            {
                resultado.NotaFiscalDevolucao = true;
                resultado.CampoImportar = true;
            }

            // Transfers with the import question and no answer yet throw a yes/no dialog. The
            // caller sets PerguntaImportaICMSRetido and calls again, which re-runs the checks
            // above.
            if ((model.SubtipoTransacao == "T") & perguntaImporta)
            {
                if (String.IsNullOrEmpty(modelInterface.PerguntaImportaICMSRetido))
                {
                    var pergunta = ConfiguracoesComunsDeDialogo.PerguntaSimNao("No CFOP a opção \"Local onde imprimir Base e Valor ICMS Retido na N.F.\" esta marcada como\n                                                                                       \"No espaço Reservado ao Fisco/ Dados Adicionais.\". \n                                                                                       Os valores serão descritos nos dados adicionais e não destacados na nota. ");
                    pergunta.InformacoesComplementares = new PerguntaSaidaVeiculo()
                    {
                        CampoPergunta = "PerguntaImportaICMSRetido"
                    };
                    throw new BeltaroException("Operação necessita de confirmação", "", httpCode: (int)EnumFoTagReturnErrorValidacaoDeComponentes.PerguntaSimNao, dialog: pergunta);
                }
            }
            // The valuation step runs only when no dialog was thrown above.
            return AlteraValor(model, resultado, modelInterface);

        }
        /// <summary>
        /// Computes the values of the chosen transaction in a fixed order. It decides whether
        /// retained ICMS must be calculated (this may throw a dialog), sets the public price by
        /// valuation type, applies the subtype rules, optionally recalculates retained ICMS, then
        /// totals the note with CalculaTotalDaNota. The vehicle is loaded again here, independently
        /// of RetornaTransacaoEscolhida.
        /// </summary>
        public TransacaoSaidaVeiculosResult AlteraValor(ListaTransacaoSaidaVeiculos model, TransacaoSaidaVeiculosResult result, ValoresVeiculosParaTransacaoModel modelInterface)
        {
            var modulo = new VeiVeiculoModulo();
            var veiculo = modulo.ObterVeiculo(modelInterface.Empresa, modelInterface.CodVeiculo);

            result.ValOpcionais = modelInterface.ValOpcionais;
            // SomaIcmsRetido must be copied onto the transaction model before
            // ProcessarSubtipoTransacao, which reads it from model, not from modelInterface.
            model.SomaIcmsRetido = modelInterface.SomaIcmsRetido;

            // Evaluated before any value is changed. When it throws the confirmation dialog,
            // nothing on modelInterface or result has been modified yet.
            bool calculaIcmsRetido = CalcularIcmsRetido(model.PctMargemLucroCfop, model.IcmsRetido, modelInterface.PerguntaCalculaICMSRet);

            // Overwrites modelInterface.PrecoPublico by the valuation rule; this value becomes
            // ValorVeiculo of the total and the final PrecoPublico.
            modelInterface.PrecoPublico = CalcularPrecoPublico(model.Valorizacao, veiculo.ValCustoContabil, modelInterface.ValOpcionais, modelInterface.PrecoReposicao, modelInterface.PrecoPublico);

            result = ProcessarSubtipoTransacao(model, result, modelInterface);

            if (calculaIcmsRetido)
            {
                result = ProcessarCalculoICMSRet(model, result, modelInterface.Empresa, modelInterface.Revenda);
            }

            // Retained ICMS is added to the total only when the import answer was "S";
            // SomaPISCOFINS is fixed to false, so CalculaPCC never adds PIS/COFINS back here.
            AlteraValorTotalSaidaVeiculosModel calculaTotalNota = new AlteraValorTotalSaidaVeiculosModel
            {
                Empresa = modelInterface.Empresa,
                Revenda = modelInterface.Revenda,
                ValIcmsDesonerado = result.IcmsdesoneradoDescontadonota,
                ValorVeiculo = modelInterface.PrecoPublico,
                Opcionais = result.ValOpcionais,
                Frete = result.ValFrete,
                Seguro = result.ValSeguro,
                Encargos = result.ValEncargosFinanceiros,
                Ipi = result.ValBaseIpi,
                Desconto = result.ValDesconto,
                DescontarValorICMSDesoneradoNota = result.DescontarValorICMSDesoneradoNota,
                SomaICMSRetidoNota = (modelInterface.PerguntaImportaICMSRetido == "S"),
                ValorICMSRetido = result.ValIcmsRetido,
                SomaPISCOFINS = false,
                CodCliente = modelInterface.CodCliente
            };

            // CodCliente is passed, so the PCC path runs whenever a client code is set.
            var alteraTotalNota = CalculaTotalDaNota(calculaTotalNota);

            result.ValTotal = alteraTotalNota.TotalNota;
            result.PrecoPublico = modelInterface.PrecoPublico;
            return result;
        }
        /// <summary>
        /// Returns true only when the CFOP reference has both a positive profit margin and a
        /// positive retained-ICMS rate and the user answered "S". With both positive and no answer
        /// yet, it throws the dialog; the answer arrives in PerguntaCalculaICMSRet on the next
        /// call. Any answer other than "S" returns false.
        /// </summary>
        private bool CalcularIcmsRetido(decimal pctMargemLucroCfop, decimal icmsRetido, string perguntaCalculaICMSRet)
        {
            if (pctMargemLucroCfop > 0 && icmsRetido > 0)
            {
                if (string.IsNullOrEmpty(perguntaCalculaICMSRet))
                {
                    var pergunta = ConfiguracoesComunsDeDialogo.PerguntaSimNao($@"Calcular a base e o valor do ICMS Retido aplicando o percentual da Margem de Lucro [{pctMargemLucroCfop}] e a Alíq. ICMS Retido [{icmsRetido}] informados na referência do CFOP selecionado?");
                    pergunta.InformacoesComplementares = new PerguntaSaidaVeiculo()
                    {
                        CampoPergunta = "PerguntaCalculaICMSRet"
                    };
                    throw new BeltaroException("Operação necessita de confirmação", "", httpCode: (int)EnumFoTagReturnErrorValidacaoDeComponentes.PerguntaSimNao, dialog: pergunta);
                }
                if (perguntaCalculaICMSRet == "S")
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Valuation "M" uses book cost minus optional items (for example, 60000 − 4000 = 56000),
        /// "R" uses the replacement price, and any other value keeps the price already on the
        /// request.
        /// </summary>
        private decimal CalcularPrecoPublico(string valorizacao, decimal valCustoContabil, decimal valOpcionais, decimal precoReposicao, decimal precoPublico)
        {
            if (valorizacao == "M")
            {
                return valCustoContabil - valOpcionais;
            }
            else if (valorizacao == "R")
            {
                return precoReposicao;
            }
            return precoPublico;
        }

        /// <summary>
        /// Applies the rules of the transaction subtype to the result. For devolutions ("D") and
        /// answered transfers ("T"), it sets whether retained ICMS is summed into the note. For
        /// transfers, it either fills the ICMS-ST fields or writes them as text in the note
        /// observation. For devolutions, it copies the entry values and clears retained ICMS.
        /// PrecoPublico is set to ValTotal minus optional items for "D" and to 0 otherwise.
        /// </summary>
        public TransacaoSaidaVeiculosResult ProcessarSubtipoTransacao(ListaTransacaoSaidaVeiculos model, TransacaoSaidaVeiculosResult result, ValoresVeiculosParaTransacaoModel modelInterface)
        {
            decimal baseOP = 0, valIcmsRetido = 0, baseIcmsST = 0, valorPreco = 0;

            string somaIcmSRetidoNota = "";

            // Because && binds tighter than ||, this reads as "subtype D" or "transfer answered S
            // with positive retained ICMS"; every devolution enters regardless of the ICMS amount.
            if (model.SubtipoTransacao == "D" || (model.SubtipoTransacao == "T" && modelInterface.PerguntaImportaICMSRetido == "S") && modelInterface.ValIcmsRetido > 0)
            {
                var lstCodFiscalOperacaoModulo = new FatCodfiscalOperacaoModulo();
                somaIcmSRetidoNota = lstCodFiscalOperacaoModulo.GetSomaIcmsRetidoNota(modelInterface.Empresa, modelInterface.Revenda, model.CodfiscalOperacao);

                // For transfers, SomaIcmsRetido 'S' forces the "sum into the note" flag even when
                // the CFOP setting says otherwise.
                if (model.SomaIcmsRetido == 'S' && model.SubtipoTransacao == "T")
                {
                    somaIcmSRetidoNota = "S";
                }
                if (somaIcmSRetidoNota == "S")
                {
                    result.CampoSomaICMSRetidoNota = true;
                }
                else
                {
                    result.CampoSomaICMSRetidoNota = false;
                }
            }

            // With ImpIcmsretEspacoFisco 'S', each positive value is kept out of the result fields
            // and only written into the observation text; otherwise it goes into the matching
            // result field and no text is added.
            if (model.SubtipoTransacao == "T" && modelInterface.PerguntaImportaICMSRetido == "S")
            {
                result.ValOpcionais = modelInterface.ValOpcionais;
                if (modelInterface.BcOperPropria > 0)
                {
                    if (model.ImpIcmsretEspacoFisco == 'S')
                    {
                        baseOP = modelInterface.BcOperPropria;
                    }
                    else
                    {
                        result.BcOperPropria = modelInterface.BcOperPropria;
                    }

                }
                if (modelInterface.ValIcmsRetido > 0)
                {
                    if (model.ImpIcmsretEspacoFisco == 'S')
                    {
                        valIcmsRetido = modelInterface.ValIcmsRetido;
                    }
                    else
                    {
                        result.ValIcmsRetido = modelInterface.ValIcmsRetido;
                    }
                }
                if (modelInterface.ValBaseIcmsRetido > 0)
                {
                    if (model.ImpIcmsretEspacoFisco == 'S')
                    {
                        baseIcmsST = modelInterface.ValBaseIcmsRetido;
                    }
                    else
                    {
                        result.ValBaseIcmsRetido = modelInterface.ValBaseIcmsRetido;
                    }
                }
                // The three texts are appended in the order BASE OPER PROP, BASE ICMS ST, VALOR
                // ICMS ST, each only when positive, directly after any existing observation text.
                if (baseOP > 0)
                {
                    result.ObservacaoNota = result.ObservacaoNota + "BASE OPER PROP: " + baseOP.ToString();
                }
                if (baseIcmsST > 0)
                {
                    result.ObservacaoNota = result.ObservacaoNota + "BASE ICMS ST: " + baseIcmsST.ToString();
                }
                if (valIcmsRetido > 0)
                {
                    result.ObservacaoNota = result.ObservacaoNota + "VALOR ICMS ST: " + valIcmsRetido.ToString();
                }
            }

            if (model.SubtipoTransacao == "D")
            {

                // The devolution price excludes optional items. For example, ValTotal 100000 with
                // 6000 in optional items gives 94000, which the last line of this method stores as
                // PrecoPublico.
                valorPreco = modelInterface.ValTotal - modelInterface.ValOpcionais;

                if (modelInterface.ValOpcionais > 0)
                {
                    result.ValOpcionais = modelInterface.ValOpcionais;
                }
                else
                {
                    result.ValOpcionais = 0;
                }
                if (modelInterface.ValFrete > 0)
                {
                    result.ValFrete = modelInterface.ValFrete;
                }
                if (modelInterface.ValSeguro > 0)
                {
                    result.ValSeguro = modelInterface.ValSeguro;
                }
                if (modelInterface.ValEncargosFinanceiros > 0)
                {
                    result.ValEncargosFinanceiros = modelInterface.ValEncargosFinanceiros;
                }
                if (modelInterface.ValDesconto > 0)
                {
                    result.ValDesconto = modelInterface.ValDesconto;
                }
                if (modelInterface.ValBaseIpi > 0)
                {
                    result.ValBaseIpi = modelInterface.ValBaseIpi;
                }
                if (modelInterface.IcmsDesonerado > 0)
                {
                    result.IcmsdesoneradoDescontadonota = modelInterface.IcmsDesonerado;
                }
                if (modelInterface.MotivoDesoneracao > 0)
                {
                    result.MotivoDesoneracao = -1;
                }
                // The deduct-exempt-ICMS flag is true only for the exact string "S"; null, empty
                // or any other text gives false.
                if (string.IsNullOrEmpty(modelInterface.IcmsdesoneradoDescontadonota))
                {
                    result.DescontarValorICMSDesoneradoNota = false;
                }
                else if (modelInterface.IcmsdesoneradoDescontadonota == "S")
                {
                    result.DescontarValorICMSDesoneradoNota = true;
                }
                else
                {
                    result.DescontarValorICMSDesoneradoNota = false;
                }
                // Devolutions clear retained ICMS on the result and also zero the request's base,
                // which affects the SomaIcmsRetido copy just below.
                result.ValIcmsRetido = 0;
                result.ValBaseIcmsRetido = 0;
                modelInterface.ValBaseIcmsRetido = 0;
            }

            // This runs after the devolution block. For a devolution with SomaIcmsRetido 'S',
            // ValIcmsRetido comes back from the request while the base stays 0, because the
            // request's base was zeroed above.
            if (model.SomaIcmsRetido == 'S')
            {
                result.ValIcmsRetido = modelInterface.ValIcmsRetido;
                result.ValBaseIcmsRetido = modelInterface.ValBaseIcmsRetido;
            }


            result.PrecoPublico = valorPreco;

            return result;
        }

        /// <summary>
        /// Recalculates retained ICMS from the result's values. It adds price, optional items,
        /// freight, insurance, financial charges, IPI base and ValDesconto, applies the profit
        /// margin, takes the retained rate, and subtracts the own-ICMS rate. CampoCalcIcmsRet shows
        /// whether the final amount is positive.
        /// </summary>
        public TransacaoSaidaVeiculosResult ProcessarCalculoICMSRet(ListaTransacaoSaidaVeiculos model, TransacaoSaidaVeiculosResult result, int empresa, int revenda)
        {
            decimal baseCalculoIcmsRetido = 0;
            var codFiscalOperacaoModulo = new FatCodfiscalOperacaoModulo();
            var somaIcmSRetidoNota = codFiscalOperacaoModulo.GetSomaIcmsRetidoNota(empresa, revenda, model.CodfiscalOperacao);

            if (somaIcmSRetidoNota == "S")
            {
                result.CampoSomaICMSRetidoNota = true;
            }
            else
            {
                result.CampoSomaICMSRetidoNota = false;
            }

            // Example: 50000 with all other fields 0 gives a base of 50000; a 30% margin raises it
            // to 65000.
            result.ValBaseIcmsRetido = result.PrecoPublico + result.ValOpcionais + result.ValFrete + result.ValSeguro + result.ValEncargosFinanceiros + result.ValBaseIpi + result.ValDesconto;
            result.ValBaseIcmsRetido += result.ValBaseIcmsRetido * (model.PctMargemLucroCfop / 100);

            //Retirar Icms da Base quando tiver.
            if (model.AliquotaIcms > 0)
            {
                // Own ICMS on the raised base: 65000 at 12% gives 7800. It stays 0 when
                // AliquotaIcms is not positive.
                baseCalculoIcmsRetido = result.ValBaseIcmsRetido * (model.AliquotaIcms / 100);
            }

            if (model.IcmsRetido > 0)
            {
                // Retained amount: 65000 at 18% = 11700, minus the 7800 own ICMS = 3900. This step
                // is skipped when IcmsRetido is not positive.
                baseCalculoIcmsRetido = (result.ValBaseIcmsRetido * (model.IcmsRetido / 100)) - baseCalculoIcmsRetido;
            }

            result.ValIcmsRetido = baseCalculoIcmsRetido;

            if (result.ValIcmsRetido > 0)
            {
                result.CampoCalcIcmsRet = true;
            }
            else
            {
                result.CampoCalcIcmsRet = false;
            }

            return result;
        }

        /// <summary>
        /// EnderecoMala 2 selects the billing UF; any other value selects the delivery UF. An empty
        /// or null UF falls back to the dealer's UF. The client must not be null.
        /// </summary>
        private string ObterUFCliente(FatClienteModel cliente, string ufRevenda)
        {
            if (cliente.EnderecoMala == 2)
            {
                return string.IsNullOrEmpty(cliente.UfCobranca) ? ufRevenda : cliente.UfCobranca;
            }
            else
            {
                return string.IsNullOrEmpty(cliente.UfEntrega) ? ufRevenda : cliente.UfEntrega;
            }
        }


        /// <summary>
        /// Fixed code-to-description list of fuel types with seven entries; it is built anew on
        /// each call.
        /// </summary>
        public List<ListaFixaCombustivel> ListaFixaCombustivel()
        {
            List<ListaFixaCombustivel> listaFixaCombustivel = new List<ListaFixaCombustivel>()
            {
                 new ListaFixaCombustivel { CodigoCombustivel = "G", DescricaoCombustivel = "Gasolina" },
                new ListaFixaCombustivel { CodigoCombustivel = "A", DescricaoCombustivel = "Álcool" },
                new ListaFixaCombustivel { CodigoCombustivel = "D", DescricaoCombustivel = "Diesel" },
                new ListaFixaCombustivel { CodigoCombustivel = "S", DescricaoCombustivel = "Gás" },
                new ListaFixaCombustivel { CodigoCombustivel = "B", DescricaoCombustivel = "Bi-Combustível" },
                new ListaFixaCombustivel { CodigoCombustivel = "T", DescricaoCombustivel = "GNV/Álcool/Gasolina" },
                new ListaFixaCombustivel { CodigoCombustivel = "O", DescricaoCombustivel = "Outro" },
            };

            return listaFixaCombustivel;
        }

        /// <summary>
        /// Computes the PIS/COFINS/CSLL withheld on a sale to a client. It looks at the client's
        /// earlier notes since a start date set by the dealer's TributaPCCValorVenda, and adds the
        /// current base. The result is zero unless the accumulated amount reaches the client's
        /// ValBasePcc threshold, except in the public-body rule applied below. It returns 0 when
        /// the dealer's CSLL rate is not positive (or null), when the client does not calculate PCC
        /// for vehicles, or for subtype "D".
        /// </summary>
        public decimal CalculaPCCVeiculo(int empresa, int revenda, int codCliente, string subTipoTransacao, decimal valBasePCC, decimal valPISST, decimal valCOFINSST, decimal valCSLL)
        {

            double? PctPISST;
            double? PctCOFINSST;
            double? PctCSLL;
            string Tributa, incidePIS = "N", incideCOFINS = "N", incideCSLL = "N", ehOrgaoPublico = "N";
            decimal basePccCliente = 0;
            string TipoBanco;
            string calculaValorPecasSaidaVeiculo = "N";
            decimal valorPCC = 0;

            var dadosPeca = GerRevendaModulo.RetornaDadosPecas(empresa, revenda);
            TipoBanco = base.DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";


            // When the dealer has no period setting, it defaults to "M".
            if (dadosPeca.TributaPCCValorVenda != null)
            {
                Tributa = dadosPeca.TributaPCCValorVenda.ToString();
            }
            else
            {
                Tributa = "M";
            }

            PctPISST = dadosPeca.PctPisST;
            PctCOFINSST = dadosPeca.PctCofinsST;
            PctCSLL = dadosPeca.PctCsll;

            var infoCliente = new FatClienteModulo().ObterInformacoesCliente(codCliente);

            // The incidence flags, public-body flag, threshold and CalculaPccPecas setting are
            // taken only when CalculaPccVeiculos is 'S'. Otherwise all flags stay "N" and the
            // result is 0.
            if (infoCliente != null)
            {
                if (infoCliente.CalculaPccVeiculos == 'S')
                {
                    incidePIS = infoCliente.IncidePisSt;
                    incideCOFINS = infoCliente.IncideCofinsSt;
                    incideCSLL = infoCliente.IncideCsll;
                    ehOrgaoPublico = infoCliente.EhOrgaoPublico;
                    basePccCliente = (decimal)infoCliente.ValBasePcc.GetValueOrDefault();
                    var parametroUltimaBase = infoCliente.CalculaPccPecas;
                    calculaValorPecasSaidaVeiculo = parametroUltimaBase.ToString();

                }
            }

            // A null or zero CSLL rate skips the whole calculation, even when PIS or COFINS apply;
            // the result is then 0.
            if (PctCSLL > 0)
            {
                if (incidePIS == "S" || incideCOFINS == "S" || incideCSLL == "S")
                {
                    DateTime dtaMenorBase;
                    // Start date of the period: "D" is today at midnight, "M" is the 1st of the
                    // current month at midnight, and any other code is tomorrow at midnight, which
                    // leaves no earlier notes in range.
                    switch (Tributa)
                    {
                        case "D":
                            {
                                dtaMenorBase = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
                            }
                            break;
                        case "M":
                            {
                                var dia = 1;
                                dtaMenorBase = new DateTime(DateTime.Now.Year, DateTime.Now.Month, dia, 0, 0, 0);
                            }
                            break;
                        default:
                            {
                                dtaMenorBase = DateTime.Now.AddDays(1);
                                dtaMenorBase = new DateTime(dtaMenorBase.Year, dtaMenorBase.Month, dtaMenorBase.Day, 0, 0, 0);
                            }
                            break;
                    }

                    // The date is turned into a DBMS-specific literal before being passed to the
                    // note lookup.
                    var dtaMenorBasePcc = CNPUtils.DataPSql(dtaMenorBase, TipoBanco);

                    var ListaTransacoes = new FatMovimentoCapaModulo().ObterInformcoesTransacoes(empresa, revenda, codCliente, dtaMenorBasePcc);

                    var tpOperacao = "1";
                    var excedeuBasePcc = false;
                    decimal valBaseNotasAnteriores = 0, outrasDespesas = 0;

                    // Walks the client's earlier notes. It marks whether any had a positive PCC
                    // base, adds up services (and, with CalculaPccPecas 'S', goods, freight,
                    // insurance, packing and charges), and sums their PCC bases. tpOperacao
                    // becomes "2" once the running total passes the threshold after some note had
                    // a PCC base.
                    foreach (var transacao in ListaTransacoes)
                    {
                        if (transacao.ValBasePcc > 0)
                        {
                            excedeuBasePcc = true;
                        }
                        if (transacao.TotalServicos != null)
                        {
                            outrasDespesas = outrasDespesas + transacao.TotalServicos ?? 0;
                        }
                        if (calculaValorPecasSaidaVeiculo == "S")
                        {
                            //Somando o valor das mercadorias
                            outrasDespesas += transacao.TotMercadoria ?? 0;
                            //Somando o valor do Frete
                            outrasDespesas += transacao.ValFrete ?? 0;
                            //Somando o valor do Seguro
                            outrasDespesas += transacao.ValSeguro ?? 0;
                            //Somando o valor das Embalagem
                            outrasDespesas += transacao.ValEmbalagem ?? 0;
                            //Somando o valor de Encargos Finanças
                            outrasDespesas += transacao.ValEncargosFinanceiros ?? 0;
                        }
                        //soma das basePCC das transacoes
                        valBaseNotasAnteriores += transacao.ValBasePcc ?? 0;
                        if (outrasDespesas > basePccCliente && excedeuBasePcc)
                        {
                            tpOperacao = "2";
                        }
                    }

                    //SOMANDO OUTRAS DESPESAS COM O VALOR BASE PCC ID E SUBTRAINDO O RETORNO DE MAIOR_BASE_PCC_ID.VAL_BASE_PCC...
                    outrasDespesas += valBasePCC;
                    // The bases already taxed are subtracted, so only the untaxed part is counted,
                    // floored at 0. For example, 2000 in services + 6000 current − 1000 previous
                    // base = 7000.
                    outrasDespesas -= valBaseNotasAnteriores;
                    if (outrasDespesas < 0)
                    {
                        outrasDespesas = 0;
                    }

                    //VERIFICANDO SE O VALOR DE OUTRAS DESPESAS E A DIFERENÇA DA BASE PCC SÃO MENORES QUE REGRA DA BASE PCC
                    if (outrasDespesas < basePccCliente && tpOperacao == "1" && !excedeuBasePcc && ehOrgaoPublico != "S")
                    {
                        // Below the client's threshold, the base is cleared for non-public bodies
                        // while tpOperacao is still "1". With a threshold of 10000, the 7000 above
                        // becomes 0 and nothing is withheld.
                        outrasDespesas = 0;
                    }
                    else if (outrasDespesas < basePccCliente && tpOperacao == "1" && excedeuBasePcc && ehOrgaoPublico != "S")
                    {
                        outrasDespesas = 0;
                    }

                    //VERIFICANDO SE O VALOR DE OUTRAS DESPESAS E A DIFERENÇA DA BASE PCC SÃO MENORES QUE REGRA DA BASE PCC.
                    //SE FOR ENTÃO O VALOR DE OUTRAS DESPESAS É IGUAL A 0 (ZERO).
                    if (ehOrgaoPublico == "S")
                    {
                        // For public bodies, the same threshold clears the base regardless of
                        // tpOperacao.
                        if (outrasDespesas < basePccCliente)
                        {
                            outrasDespesas = 0;
                        }
                    }

                    // From here on, valBasePCC holds the adjusted base; the value passed in by the
                    // caller is no longer used.
                    valBasePCC = outrasDespesas;

                    // Devolutions never get a withholding; for other subtypes the three taxes are
                    // computed on the adjusted base.
                    if (subTipoTransacao != "D")
                    {
                        valorPCC = CalculaValPCC(incidePIS, incideCOFINS, incideCSLL, outrasDespesas, PctPISST, PctCOFINSST, PctCSLL);
                    }

                    // Runs only when the computed withholding exceeds its own base. It then
                    // divides the base by the combined rate, passes the result through
                    // RoundToCNPDecimal, subtracts 1, and recomputes the withholding on that
                    // value.
                    if (valorPCC > valBasePCC && outrasDespesas > 0)
                    {
                        decimal valor;
                        var pct = PctPISST + PctCOFINSST + PctCSLL;
                        pct = pct / 100;
                        valor = CNPUtils.RoundToCNPDecimal(valBasePCC / (decimal)pct, -2) - 1;

                        if (subTipoTransacao != "D")
                        {
                            valorPCC = CalculaValPCC(incidePIS, incideCOFINS, incideCSLL, valor, PctPISST, PctCOFINSST, PctCSLL);
                        }

                    }
                }
            }
            return valorPCC;
        }

        /// <summary>
        /// Adds each tax whose incidence flag is "S": base times its rate over 100, each passed
        /// through RoundToCNPDecimal. For example, base 10000 with 0.65, 3 and 1 gives 65 + 300 +
        /// 100 = 465. Flags other than "S" contribute 0.
        /// </summary>
        public decimal CalculaValPCC(string incidePIS, string incideCOFINS, string incideCSLL, decimal basePcc, double? pctPISST,
         double? pctCOFINSST, double? pctCSLL)
        {
            decimal valorPIS_ST = 0, valorCOFINS_ST = 0, valorCSLL = 0, valorPCC = 0, valorPisCofinhsCsll = 0;

            if (incidePIS == "S")
            {
                if (pctPISST != null)
                {
                    valorPisCofinhsCsll = basePcc * (decimal)pctPISST / 100;
                }
                valorPIS_ST = CNPUtils.RoundToCNPDecimal(valorPisCofinhsCsll, -2);
                valorPCC = valorPCC + valorPIS_ST;
            }
            if (incideCOFINS == "S")
            {
                if (pctCOFINSST != null)
                {
                    valorPisCofinhsCsll = basePcc * (decimal)pctCOFINSST / 100;
                }
                valorCOFINS_ST = CNPUtils.RoundToCNPDecimal(valorPisCofinhsCsll, -2);
                valorPCC = valorPCC + valorCOFINS_ST;
            }
            if (incideCSLL == "S")
            {
                if (pctCSLL != null)
                {
                    valorPisCofinhsCsll = basePcc * (decimal)pctCSLL / 100;
                }
                valorCSLL = CNPUtils.RoundToCNPDecimal(valorPisCofinhsCsll, -2);
                valorPCC = valorPCC + valorCSLL;
            }

            return valorPCC;
        }

        /// <summary>
        /// Fills the PIS, COFINS and CSLL withheld fields and their bases on the result when the
        /// client's CalculaPccVeiculos is 'S'. The base is the note total, plus retained ICMS when
        /// it is summed into the note and the dealer's BasePccTProdIcmsST is 'S'. Only then does it
        /// switch the labels to the "(-)" wording.
        /// </summary>
        public ValorTotalSaidaVeiculosResult CalculaPCC(AlteraValorTotalSaidaVeiculosModel model, ValorTotalSaidaVeiculosResult result, int empresa, int revenda, decimal Total_Nota, decimal? edtValorICMSRetido)
        {
            var resultadoPCCCliente = new FatClienteModulo().ObterInformacoesCliente(model.CodCliente);

            // A null CalculaPccVeiculos counts as false, giving the non-withholding labels.
            bool calculaPCC = resultadoPCCCliente.CalculaPccVeiculos?.Equals('S') ?? false;

            if (calculaPCC)
            {
                var infoPecas = GerRevendaModulo.RetornaDadosPecas(empresa, revenda);

                char? baseCalculo;
                char? usaNotaSaida = infoPecas.BasePccTProdIcmsST;
                decimal? totalNota = Total_Nota;

                // Example: total 84000 and retained ICMS 3900 summed into the note with
                // BasePccTProdIcmsST 'S' give a base of 87900; otherwise the base stays 84000.
                if (model.SomaICMSRetidoNota && edtValorICMSRetido != null)
                {
                    baseCalculo = usaNotaSaida;
                    if (baseCalculo == 'S')
                    {
                        totalNota += edtValorICMSRetido;
                    }
                }

                //Calcula os valores do Pis retido, Cofins retido, Csll e base para utilizar no processo da nota de saída
                CalculaPCCVeiculo(empresa, revenda, model.CodCliente, "N", totalNota.Value, model.ValPisSt, model.ValCofinsSt, model.ValCsll);

                var valorPCC = model.ValPisSt + model.ValCofinsSt + model.ValCsll;


                result.ValpisRetido = model.ValPisSt;
                result.ValCofinsRetido = model.ValCofinsSt;
                result.Csll = model.ValCsll;

                result.BasepisRetido = totalNota.Value;
                result.BaseCofinsRetido = totalNota.Value;
                result.ValBasePCC = totalNota.Value;
                // With SomaPISCOFINS set, the withheld PIS and COFINS are added to TotalNota here;
                // AlteraValor always passes false.
                if (model.SomaPISCOFINS)
                {
                    result.TotalNota = result.TotalNota + result.ValpisRetido + result.ValCofinsRetido;
                }

                // The "(-)" label suffix marks the withheld values as deductions on the screen;
                // the labels are set on both branches, so they always match the PCC decision.
                result.LabelCofinsSt = "Valor COFINS S.T.(-)";
                result.LabpelviRexPisSt = "Valor PIS S.T.(-)";
                return result;
            }
            result.LabelCofinsSt = "Valor COFINS S.T.";
            result.LabpelviRexPisSt = "Valor PIS S.T.";
            return result;
        }

        /// <summary>
        /// Checks the referenced-note fields and the access-key length, looks the note up by
        /// dealer, number, series, transaction and counter, and reports whether it exists.
        /// Validation failures throw before any query runs.
        /// </summary>
        public VerificaNotaFiscalResult VerificaNotaFiscalVeiculo(VerificaNotaFiscalModel model)
        {
            ValidarEntradas(model);

            FatMovimentoCapaDadosModel informacoesNotaFiscal = ObterInformacoesNotaFiscal(model);

            return ConstruirResultadoValidacaoNota(informacoesNotaFiscal, model);
        }

        private void ValidarEntradas(VerificaNotaFiscalModel model)
        {
            ValidarCamposReferenciados(model);

            // The electronic invoice access key must be exactly 44 characters; a shorter or longer
            // key is rejected before the lookup.
            if (model.ChaveAcessoNfe.Length != 44)
            {
                throw new BeltaroException("Chave de Acesso Nota Fiscal Eletrônica incorreta, favor informe 44 caracteres.");
            }
        }

        /// <summary>
        /// Each missing field throws separately, in the order number, series, counter, transaction,
        /// so only the first problem is reported.
        /// </summary>
        private void ValidarCamposReferenciados(VerificaNotaFiscalModel model)
        {
            if (model.NumeroReferenciada == null)
            {
                throw new BeltaroException("Numero da nota fiscal inválido!");
            }

            if (string.IsNullOrEmpty(model.SerieReferenciada))
            {
                throw new BeltaroException("Série da nota fiscal Inválida!");
            }

            if (model.ContadorReferenciada == null)
            {
                throw new BeltaroException("Contador da nota fiscal Inválido!");
            }

            if (string.IsNullOrEmpty(model.TransReferenciada))
            {
                throw new BeltaroException("Transação Inválida!");
            }
        }

        /// <summary>
        /// Number and counter are read with .Value, which is safe here because
        /// ValidarCamposReferenciados rejected nulls first.
        /// </summary>
        private FatMovimentoCapaDadosModel ObterInformacoesNotaFiscal(VerificaNotaFiscalModel model)
        {
            var modulo = new FatMovimentoCapaModulo();
            return modulo.RetornaFatMovimentoCapa(model.Empresa, model.Revenda, model.NumeroReferenciada.Value, model.SerieReferenciada, model.TransReferenciada, model.ContadorReferenciada.Value);
        }


        /// <summary>
        /// A found note marks the result as complementary, with a blue label and its key and model.
        /// A missing note gives a red label and null fields, without throwing.
        /// </summary>
        private VerificaNotaFiscalResult ConstruirResultadoValidacaoNota(FatMovimentoCapaDadosModel informacoesNotaFiscal, VerificaNotaFiscalModel model)
        {
            VerificaNotaFiscalResult verificaNotaFiscalResult = new VerificaNotaFiscalResult()
            {
                NfComplementar = informacoesNotaFiscal != null,
                CorLabelNotaFiscal = informacoesNotaFiscal != null ? "blue" : "red",
                TextoLabelNotaFiscal = informacoesNotaFiscal != null ? "Nota Fiscal Encontrada" : "Nota Fiscal Não Encontrada",
                NfeChaveAcesso = informacoesNotaFiscal != null ? informacoesNotaFiscal.NfeChaveAcesso : null,
                CodModeloNfUsofiscal = informacoesNotaFiscal != null ? informacoesNotaFiscal.CodModeloNfUsofiscal : null
            };

            // For adjustment/reversal (AjusteEstorno 'S'), department, client and date of the
            // referenced note are also returned.
            if (informacoesNotaFiscal != null && model.AjusteEstorno == 'S')
            {
                verificaNotaFiscalResult.DepartamentoNfAjuste = informacoesNotaFiscal.Departamento;
                verificaNotaFiscalResult.ClienteNfAjuste = informacoesNotaFiscal.Cliente;
                verificaNotaFiscalResult.DtaNfAjuste = informacoesNotaFiscal.DtaEntradaSaida;
            }

            return verificaNotaFiscalResult;
        }


        /// <summary>
        /// Reads the REVENDA_2S flag from the dealer parameter table; the result is null when no
        /// row exists for the dealer.
        /// </summary>
        public char? ObterRevenda2S(int empresa, int revenda)
        {
            var sql = @"SELECT REVENDA_2S 
                           FROM TOY_PARAMETRO 
                         WHERE EMPRESA = :empresa
                           AND REVENDA = :revenda";

            return DbContext.ObterScalar<char?>(sql, new { empresa, revenda });
        }
        /// <summary>
        /// Validates a vehicle exit and creates the contact (CRM record) that
        /// FinalizacaoSaidaVeiculos later uses. The user must have a cash register, or the method
        /// throws. Several checks ask yes/no questions by throwing a dialog and read the answer
        /// from parametros.Perguntas on the next call. No transaction is opened here, so the
        /// contact created midway stays in place if a later step throws or returns early.
        /// </summary>
        public DadosAdicionaisParaFinalizarSaidaDeVeiculo ConfirmarSaidaDeVeiculo(
            ICacContatoModulo cacContatoModulo,
            IOfiAtendimentoModulo ofiAtendimentoModulo,
            INegociacaoFaaModulo negociacaoFaaModulo,
            IOfiFormaPagamentoModulo ofiFormaPagamentoModulo,
            IAtendimentoBalcaoModulo atendimentoBalcaoModulo,
            IPecArmazenagemDevolucaoModulo pecArmazenagemDevolucaoModulo,
            IFormasPagamentoModulo formasPagamentoModulo,
            ConfirmarSaidaDeVeiculoModel parametros)

        {

            var usuariosModulo = new UsuariosModulo();

            // Cash register linked to the user for this dealer; a value of 0 or less leads to the
            // "[Erro 2066]" exception at the end.
            var contCaixa = usuariosModulo.BuscaCaixaUsuarioRevenda(parametros.Empresa, parametros.Revenda, parametros.Usuario);

            string marca = GerMarcaModulo.ObterMarca(parametros.Empresa, parametros.Revenda);

            var fatClienteModulo = new FatClienteModulo();

            var respIcmsComoDesconto = fatClienteModulo.GetFatCliente(parametros.Cliente.Value).IcmsComoDesconto;

            // A client with no IcmsComoDesconto setting is treated as 'N'.
            char icmsComoDesconto = respIcmsComoDesconto ?? 'N';

            // The dealer setting NaoDescontarIcmsDesonerado 'S' enables the CST/motive check for
            // exempt ICMS below.
            var checkIcmsDesonerado = GerRevendaModulo.RetornaDadosPecas(parametros.Empresa, parametros.Revenda).NaoDescontarIcmsDesonerado == 'S';

            var vei_Parametro = new VeiParametroModulo().ObterVeiParametro(parametros.Empresa, parametros.Revenda);
            var veicModel = new VeiVeiculoModulo().ObterVeiculo(parametros.Empresa, parametros.Veiculo);
            var funcoesGerais = new FuncoesGerais();
            var retorno = new DadosAdicionaisParaFinalizarSaidaDeVeiculo();
            int contato = 0;
            int clienteRevenda2S = 0;
            double valorIcmsDesoneradoDoVeiculo = 0;
            string ex = "";
            string mensagemRevenda2S = "";

            // The checks up to VerificaTransacoesVinculadas run before the cash-register test, so
            // they apply even to users without a register.
            if (parametros.AjusteEstorno && !parametros.NfComplementar)
                throw new BeltaroException("Nota Fiscal Não Encotrada!");
            // A transaction outside the user's group ends the method silently with an empty
            // result, not an error.
            if (!new FatTipoTransacaoModulo().ValidaTransacaoGrupoUsuario(parametros.Usuario, parametros.TipoTransacao))
                return retorno;
            // Devolutions need an access key, except when the referenced note model is "01".
            if (parametros.SubTipoTransacao == "D" && string.IsNullOrEmpty(parametros.ChaveAcessoNfe) && parametros.CodModeloNfUsofiscal != "01")
                throw new BeltaroException("Chave de Acesso não Informada");
            // Adjustment/reversal notes require a justification in ObservacaoAlterada.
            if (parametros.AjusteEstorno && parametros.ObservacaoAlterada == null)
                throw new BeltaroException("Necessario informar uma justificativa para a geração da nota de Ajuste de Estorno!");

            var funcoesGeraisVeiculoModulo = new FuncoesGeraisVeiculoModulo();
            funcoesGeraisVeiculoModulo.VerificaTransacoesVinculadas(parametros.Empresa, parametros.Veiculo, parametros.TipoTransacao);

            // Everything below needs a cash register. The contact is created only after the
            // validations that throw directly, and before the accumulated-message check and the
            // approval step.
            if (contCaixa > 0)//Verificando se o usuario tem caixa.
            {
                var camposNaoPreenchidos = new FatClienteModulo().CamposObrNaoPreenchidosCli(parametros.Cliente.Value, marca);
                if (parametros.Veiculo == null)
                {
                    throw new BeltaroException("Campo VEICULO não encontrado");
                }
                // For the two marca codes tested here, mandatory client fields must be filled
                // before the contact can be sent to the cash front. The missing fields are listed
                // in the message.
                if ((marca == "RENA" || marca == "NISS") && !string.IsNullOrEmpty(camposNaoPreenchidos))
                {
                    throw new BeltaroException($"Para a {(marca == "RENA" ? "Renault" : "Drabetix")} os campos listados a seguir devem ser preenchidos no cadastro do cliente em razão do processo de envio de dados de clientes para a montadora. O contato só poderá ser enviado para o Frente de Caixa após este ajuste. \r\nCampos faltantes:\r\n[{camposNaoPreenchidos}]");
                }
                // A positive exempt ICMS needs a motive; -1 means none was chosen.
                if (parametros.ValIcmsDesonerado > 0)
                {
                    if (parametros.MotivoIcmsDesonerado == -1)
                    {
                        throw new BeltaroException("É preciso informar o motivo da desoneração do ICMS.");
                    }
                }
                // For clients with ICMS as a discount, the informed exempt ICMS is compared with
                // the value calculated from the vehicle price and taxation. A mismatch asks for
                // confirmation; answering "N" throws.
                if (icmsComoDesconto == 'S')
                {
                    int cTributaVeiculo = 0;
                    if (parametros.TributaVeiculo != null)
                    {
                        cTributaVeiculo = parametros.TributaVeiculo ?? 0;
                    }
                    valorIcmsDesoneradoDoVeiculo = new FuncoesGerais().CalculaICMSDesoneradoVeiculo(parametros.Veiculo, parametros.Cliente.Value, parametros.TipoTransacao, cTributaVeiculo, parametros.ValorVeiculo.ToDouble(), parametros.Empresa, parametros.Revenda);
                    // CompareValue receives a 0.001 argument; any nonzero result is treated as a
                    // mismatch between informed and calculated values.
                    if (CNPUtils.CompareValue(parametros.ValIcmsDesonerado, (decimal)valorIcmsDesoneradoDoVeiculo, 0.001) != 0)
                    {
                        if (string.IsNullOrEmpty(parametros.Perguntas.PerguntaValidarIcmsDesonerado))
                        {
                            var pergunta = ConfiguracoesComunsDeDialogo.PerguntaSimNao($"Valor calculado de ICMS Desonerado diferente do informado.\r\nValor Informado: {parametros.ValIcmsDesonerado}\r\nValor Calculado: {valorIcmsDesoneradoDoVeiculo:###,###,##0.00}\r\n\r\nDeseja continuar?");
                            pergunta.InformacoesComplementares = new PerguntaSaidaVeiculo()
                            {
                                CampoPergunta = "PerguntaValidarIcmsDesonerado"
                            };
                            throw new BeltaroException("Operação necessita de confirmação", "", httpCode: (int)EnumFoTagReturnErrorValidacaoDeComponentes.PerguntaSimNao, dialog: pergunta);
                        }
                        if (parametros.Perguntas.PerguntaValidarIcmsDesonerado == "N")
                        {
                            throw new BeltaroException("Por favor informar o Valor do Icms Desonerado");
                        }
                    }
                    // With a positive calculated value and the dealer's check enabled, the chosen
                    // motive is validated against the CST cross-reference list; no check is made
                    // when the motive is negative.
                    if (valorIcmsDesoneradoDoVeiculo > 0.0 && checkIcmsDesonerado)
                    {
                        if (parametros.MotivoIcmsDesonerado >= 0)
                        {
                            var listaReferenciaCruzada = atendimentoBalcaoModulo.BuscaCSTReferenciaCruzada(parametros.Empresa, parametros.Revenda, 0);

                            FuncoesGerais.VerificaMotivoDesoneracaoPorCST(listaReferenciaCruzada, (MotivoDesoneracaoEnum)parametros.MotivoIcmsDesonerado.Value);
                        }
                    }
                }

                // If the vehicle already has a cash-front entry, the method stops here with an
                // empty result, before any contact is created.
                if (new VeiPropostaModulo().VerificaFrenteCaixa(parametros.Veiculo, parametros.Empresa, parametros.Revenda)) { return retorno; }

                string mensagemErro = "";
                // Situations flagged DispOutraSaida "N" cannot leave through this flow.
                if (parametros.DispOutraSaida == "N")
                {
                    throw new BeltaroException($@"Veículo não disponível para emissão de nota de saída. Situação [{parametros.Situacao} - {parametros.DesSituacao}].");
                }

                // With BloqSaidaPropostaAprovada 'S', a vehicle whose proposal situation is 2 is
                // blocked.
                if (vei_Parametro.BloqSaidaPropostaAprovada == 'S')
                {
                    int? situacaoVeiculo = new VeiPropostaModulo().GetSituacaoVeiculo(parametros.Empresa, parametros.Revenda, parametros.Veiculo);

                    if (situacaoVeiculo == 2)
                    {
                        throw new BeltaroException($@"Veículo não disponível para emissão de nota de saída. Situação [{mensagemErro} - {"Proposta aprovada gerencialmente"}].");
                    }
                }

                // TributaVeiculo is read with .Value, so the caller must supply it on this path.
                int tribVeiculo = parametros.TributaVeiculo.Value;
                // Used vehicles whose tax code requires the other-exit CST must have
                // CodigoCSTOutro filled in.
                if (parametros.NovoUsado.Equals("U"))
                {
                    var listaCodigoTributacao = new GerCodigoTributacaoModulo().ObterListaGerCodigoTributacao(parametros.Empresa, tribVeiculo);
                    if (listaCodigoTributacao[0].ObrigarCSTOutroVeicUsados == "S" && string.IsNullOrEmpty(listaCodigoTributacao[0].CodigoCSTOutro))
                    {
                        throw new BeltaroException("É obrigatório preecher o campo <Código CST Outra Saída> no cadastro do código de tributação.");
                    }
                }

                // Messages from here on go into ex and are thrown together after the contact is
                // created, so a user sees every such problem at once.
                if (veicModel.RevendaOrigem != parametros.Revenda)
                {
                    if (parametros.Armazenagem != 'S')
                    {
                        ex += $"Veículo pertence a filial nr. [{(veicModel.RevendaOrigem.ToString("00"))}] {System.Environment.NewLine} ";
                    }
                }

                // For vehicles that entered as demonstration (entry subtype "S"),
                // ConsClienteSaidaDemo 'S' limits the exit to the client of the entry note.
                if (parametros.SubtipoEntrada == "S")
                {
                    if (vei_Parametro.ConsClienteSaidaDemo == 'S')
                    {
                        var clientSaida = parametros.ClienteEntrada;

                        if (clientSaida != parametros.Cliente.GetValueOrDefault(0))
                        {
                            ex = ex + $"Veículo só poderá ser enviado para o cliente da nota de entrada do veículo. {System.Environment.NewLine}";
                        }
                    }

                    if (String.IsNullOrEmpty(vei_Parametro.TipoTransacaoDevDemo) && String.IsNullOrEmpty(parametros.TipoTransacao) && vei_Parametro.TipoTransacaoDevDemo != parametros.TipoTransacao)
                    {
                        ex = ex + $"Transação Inválida. Informe transação conforme definido nos parâmetros:  + [{vei_Parametro.TipoTransacaoDevDemo}] {System.Environment.NewLine}";
                    }
                }

                // For transfers, a result of 1 from the entry-CFOP validation is blocking; the
                // second call below treats a result of 2 as a question about sending to the cash
                // front.
                if (parametros.SubTipoTransacao == "T")
                {
                    if (atendimentoBalcaoModulo.ValidaCFOPEntradaTransf(parametros.Cliente.Value, tribVeiculo, parametros.Empresa, parametros.Revenda, parametros.NovoUsado, parametros.TipoTransacao) == 1)
                    {
                        throw new BeltaroException($"Atenção! Não foram encontradas referências para o CFOP para o código de tributação [{tribVeiculo}] para a NF de Entrada de Transferência automática. Nota não será gravada.");
                    }
                }

                // The validation is called a second time with the same arguments; only the result
                // 2 leads to the question, and answering "N" cancels before the contact is
                // created.
                if (parametros.SubTipoTransacao == "T")
                {
                    if (atendimentoBalcaoModulo.ValidaCFOPEntradaTransf(parametros.Cliente.Value, tribVeiculo, parametros.Empresa, parametros.Revenda, parametros.NovoUsado, parametros.TipoTransacao) == 2)
                    {
                        if (string.IsNullOrEmpty(parametros.Perguntas.PerguntaSeDesejaEnviarParaFrenteCaixa))
                        {
                            var pergunta = ConfiguracoesComunsDeDialogo.PerguntaSimNao($"Atenção! Não foram encontradas referências para o CFOP para o código de tributação [{tribVeiculo}] para a NF de Entrada de Transferência automática. Nota não será gravada." + " Deseja enviar para o Frente de Caixa mesmo assim?");
                            pergunta.InformacoesComplementares = new PerguntaSaidaVeiculo()
                            {
                                CampoPergunta = "PerguntaSeDesejaEnviarParaFrenteCaixa"
                            };
                            throw new BeltaroException("Operação necessita de confirmação", "", httpCode: (int)EnumFoTagReturnErrorValidacaoDeComponentes.PerguntaSimNao, dialog: pergunta);
                        }
                        if (parametros.Perguntas.PerguntaSeDesejaEnviarParaFrenteCaixa == "N")
                        {
                            throw new BeltaroException("Operação cancelada. Contato não será criado");
                        }
                    }
                }

                // Creates the passive contact with origin "V" and the type, subtype, form and
                // traffic origin from the vehicle parameters. Its number is returned and becomes
                // the Contato of the approval record.
                contato = cacContatoModulo.NovoContato(
                    Situacao: "A",
                    Des_Contato: parametros.DesTipoTransacao,
                    Ativo_Passivo: "P",
                    Origem: "V",
                    Departamento: veicModel.Departamento,
                    Tipo: vei_Parametro.TipoContato,
                    Sub_Tipo: vei_Parametro.SubTipoContato,
                    Usuario: parametros.Usuario,
                    Encaminhado: parametros.Usuario,
                    Cliente: parametros.Cliente.Value,
                    Forma: vei_Parametro.FormaContato,
                    Origem_Trafego: vei_Parametro.OrigemTrafego,
                    Empresa: parametros.Empresa,
                    Revenda: parametros.Revenda,
                    ContatoOrigem: 0);

                retorno.Contato = contato;
                retorno.TributaVeiculoSaidaVeic = tribVeiculo;

                // For new vehicles transferred under the marca code tested here, with the dealer's
                // REVENDA_2S 'S' and a destination client also flagged 2S: a vehicle with
                // RevendaTransfSelrozo may go only to that dealer's client. Without it, only
                // situation "IM" may proceed.
                if ((parametros.SubTipoTransacao == "T") && (marca == "TOYO") && (parametros.NovoUsado.Equals("N")))
                {
                    var resultado = ObterRevenda2S(parametros.Empresa, parametros.Revenda);
                    if (resultado == 'S')
                    {
                        var gerarRevendaModulo = new GerRevendaModulo();
                        var resultado1 = gerarRevendaModulo.RetornaRevenda2S(parametros.Cliente.Value);

                        if (resultado1 == 'S')
                        {
                            if (veicModel.RevendaTransfSelrozo.HasValue)
                            {
                                var dadosRevenda2S = new GerRevendaModulo().RetornaClienteComRazaoSocial(parametros.Empresa, veicModel.RevendaTransfSelrozo.Value);
                                if (dadosRevenda2S != null)
                                {
                                    clienteRevenda2S = dadosRevenda2S.Cliente;
                                    mensagemRevenda2S = "Transferência do veiculo Liberada apenas para a filial " + dadosRevenda2S.RazaoSocial;
                                }
                                if (clienteRevenda2S != parametros.Cliente)
                                    throw new BeltaroException(mensagemRevenda2S);
                            }
                            else
                            {
                                if (veicModel.Situacao != "IM")
                                    throw new BeltaroException(@"Não há filial para a transferência.");
                            }
                        }
                    }
                }

                // These checks append to ex as well. Cliente.Value was already read above, so the
                // null client message appears only in cases where those reads did not happen
                // first.
                if (parametros.Veiculo == null)
                {
                    ex += "Veículo inexistente. \r\n";
                }
                if (parametros.Cliente == null)
                {
                    ex += "Não existe cliente selecionado \r\n";
                }
                if (String.IsNullOrEmpty(parametros.TipoTransacao))
                {
                    ex += "Necessário informar transação. \r\n";
                }
                if (parametros.ValorTotal <= 0)
                {
                    ex += "Valor do veículo inválido. \r\n";
                }
                if (parametros.SubTipoTransacao == "T")
                {
                    if ((GerRevendaModulo.BuscaEmpresaRevendaDestino(parametros.Cliente.Value, parametros.Empresa)) == null)
                    {
                        ex += "Código do cliente não consta como filial.\r\n\r\nVerifique em [Faturamento - Cadastros - Tipos de Transação] se o SubTipo da transação utilizada está marcada como [Transferência].\r\n\r\nPara que seja possível prosseguir, verifique em [Configurações - Cadastros - Empresas e Revendas] se o [Código de Cliente] informado é o mesmo do atendimento balcão. \r\n";
                    }
                }
                // All collected messages are thrown together under one heading; nothing below runs
                // when any was collected.
                if (!String.IsNullOrEmpty(ex))
                {
                    ex = string.Concat("Verificar as seguintes informações:\r\n\r\n \r\n ", ex);
                    throw new BeltaroException(ex);
                }
                // Situations with LOCALIZACAO "F" need an explicit confirmation; answering "N"
                // ends the method with the contact already set on the result.
                if (parametros.SitLocalizacao == "F")
                {
                    string pergunta = $"Veículo com situação [{parametros.Situacao}-{parametros.DesSituacao}].\r\nConfirma saída?";
                    if (string.IsNullOrEmpty(parametros.Perguntas.PerguntaConfirmarSituacaoVeiculo))
                    {
                        var confirmationModel = ConfiguracoesComunsDeDialogo.PerguntaSimNao(pergunta);
                        confirmationModel.InformacoesComplementares = new PerguntaSaidaVeiculo()
                        {
                            CampoPergunta = "PerguntaConfirmarSituacaoVeiculo"
                        };
                        throw new BeltaroException("Operação necessita de confirmação", "", httpCode: (int)EnumFoTagReturnErrorValidacaoDeComponentes.PerguntaSimNao, dialog: confirmationModel);
                    }
                    else
                        if (parametros.Perguntas.PerguntaConfirmarSituacaoVeiculo == "N") { return retorno; }
                }

                // Exit approval applies when ObrigaAprovSaidaveic is 'S' and either no transaction
                // list is configured or the list string contains this transaction code, by
                // substring match.
                if (vei_Parametro.ObrigaAprovSaidaveic == 'S')
                {
                    if (String.IsNullOrEmpty(vei_Parametro.TransacaoAprovSaidaveic) || vei_Parametro.TransacaoAprovSaidaveic.IndexOf(parametros.TipoTransacao) >= 0)
                    {
                        // Users with permission 295 record an approval for themselves, approved at
                        // once, with zero values and today's date.
                        if (funcoesGerais.PermissaoFuncao(parametros.Usuario, 295))
                        {
                            var aprovacao = new GerAprovacaoModel
                            {
                                Empresa = parametros.Empresa,
                                Revenda = parametros.Revenda,
                                Contato = contato,
                                Funcao = 295,
                                TipoOperacao = 'V',
                                UsuarioSolicitante = parametros.Usuario,
                                UsuarioAprovador = parametros.Usuario,
                                Aprovado = 'S',
                                PercentualSolicitadoMo = 0.0,
                                PercentualAprovadoMo = 0.0,
                                ValorSolicitadoMo = 0,
                                ValorAprovadoMo = 0,
                                ObservacaoIda = "Aprovação Gerencial na Saída de Veículo",
                                ObservacaoVolta = "",
                                DtaInclusao = DateTime.Now.Date
                            };
                            new GerAprovacaoModulo().GravaGerAprovacao(aprovacao);
                        }
                        else
                        {
                            // Other users are asked whether to request authorization; only "S"
                            // registers the request, and any other answer skips it.
                            if (string.IsNullOrEmpty(parametros.Perguntas.PerguntaSolicitarAutorizacaoAtendimento))
                            {
                                string message = @"Solicitar autorização para o atendimento? ";

                                var confirmationModel = ConfiguracoesComunsDeDialogo.PerguntaSimNao(message);
                                confirmationModel.InformacoesComplementares = new PerguntaSaidaVeiculo()
                                {
                                    CampoPergunta = "PerguntaSolicitarAutorizacaoAtendimento"
                                };
                                throw new BeltaroException("Operação necessita de confirmação", "", httpCode: (int)EnumFoTagReturnErrorValidacaoDeComponentes.PerguntaSimNao, dialog: confirmationModel);
                            }
                            else if (parametros.Perguntas.PerguntaSolicitarAutorizacaoAtendimento == "S") //Botão Sim da aprovação
                            {
                                GerAprovacaoModulo.VerificaFuncaoESituacaoAprovacao(parametros.Empresa, parametros.Revenda, contato, parametros.Usuario, 295, null, true, parametros.Gerente, -1, 'V', 0.0, 0.0, 0, 0, "", true, observacaoIda: "Aprovação Gerencial na Saída de Veículo");
                            }
                        }
                    }
                }
                // Returns the contact and the vehicle taxation used, which the finalization step
                // reads.
                return retorno;
            }
            else
                throw new BeltaroException("[Erro 2066] Usuário não possui caixa vinculado. Vincule um caixa para o usuário em Configuração - Cadastros - Menus/Usuários - Usuários e Permissões, aba [Acesso Menus], campo [Caixa].");
        }


        /// <summary>
        /// Records the vehicle exit in one transaction. It upserts the asset-integration row, then
        /// writes the proposal, negotiation 1, additional note data, a cash-front entry in
        /// situation 'P', an office service record, optional frozen proposal values, the contact's
        /// wrong-cancellation flags and one vehicle payment per payment form of the contact. A tax
        /// adjudication is run for partilha devolutions. Any exception rolls the transaction back
        /// and is rethrown.
        /// </summary>
        public string FinalizacaoSaidaVeiculos(ConfirmarSaidaDeVeiculoModel parametros, ICacContatoModulo cacContatoModulo, IOfiAtendimentoModulo ofiAtendimentoModulo, INegociacaoFaaModulo negociacaoFaaModulo, IOfiFormaPagamentoModulo ofiFormaPagamentoModulo, IPecArmazenagemDevolucaoModulo pecArmazenagemDevolucaoModulo, ICompartilhadoPecasFaturamentoModulo compartilhadoPecasFaturamentoModulo)
        {
            // Every write below passes trans, so they commit or roll back together at the end.
            var trans = DbContext.BeginTrasaction();
            try
            {
                var usuariosModulo = new UsuariosModulo();

                var contCaixa = usuariosModulo.BuscaCaixaUsuarioRevenda(parametros.Empresa, parametros.Revenda, parametros.Usuario);

                var vei_Parametro = new VeiParametroModulo().ObterVeiParametro(parametros.Empresa, parametros.Revenda);

                var respIcmsComoDesconto = GerRevendaModulo.RetornaDadosPecas(parametros.Empresa, parametros.Revenda).DevolveComAdjudicacao;


                var indSaidaDevolucaoPartilha = respIcmsComoDesconto == 'S';
                var funcoesGerais = new FuncoesGerais(DbContext);
                int vendedor = new FatVendedorModulo().BuscaVendedorPorUsuario(parametros.Empresa, parametros.Revenda, parametros.Usuario, out _);
                string mensagemRetorno = null;
                var fatCliente = new FatClienteModulo().GetFatCliente(parametros.Cliente.GetValueOrDefault(0)) ?? new FatClienteModel();

                // The integration row is inserted when none exists for the contact and order, and
                // updated otherwise, using the same ControlePatrimonial object as parameters.
                if (parametros.ControlePatrimonial != null)
                {
                    var afxIntegracaoModulo = new AfxIntegracaoModulo(DbContext);
                    var afxIntegracaoExistente = DbContext.ExecuteScalar<string>($@"SELECT  'S' Existe
                                                                                FROM    AFX_INTEGRACAO
                                                                                WHERE   EMPRESA = :Empresa
                                                                                AND     REVENDA = :Revenda
                                                                                AND     CONTATO = :Contato
                                                                                AND     ORDEM = :Ordem", parametros.ControlePatrimonial, transaction: trans);

                    if (string.IsNullOrEmpty(afxIntegracaoExistente))
                        afxIntegracaoModulo.SalvarAfxIntegracao(parametros.ControlePatrimonial, trans);
                    else
                        afxIntegracaoModulo.AtualizarAfxIntegracao(parametros.ControlePatrimonial, trans);
                }

                // The cash-register check is repeated here, inside the transaction, so this method
                // also throws "[Erro 2066]" on its own.
                if (contCaixa > 0)
                {
                    int proposta;
                    int vendedorProposta;
                    char? somaIcmsRetido;
                    char? somaPisCofinSt;
                    char? descontarValorIcmsDesonerado;
                    char? checkBoxConsumidorFinal;
                    char? fretePorConta = null;
                    char? nfAjusteEstorno;
                    int? motivoDesoneracao;
                    int? indicadorPresenca = null;
                    int? indicadorOrigemProcesso = null;
                    int? tipoAtoConcessorio = null;
                    long? nfReferencialNota;
                    string nfReferencialSerie;
                    string nfReferencialTransacao;
                    int? nfReferencialContador;

                    // A positive VendedorDevol overrides the seller found for the current user.
                    if (parametros.VendedorDevol > 0)
                    {
                        vendedorProposta = parametros.VendedorDevol;
                    }
                    else
                    {
                        vendedorProposta = vendedor;
                    }

                    // The next proposal number is taken inside the transaction, together with the
                    // inserts that use it.
                    proposta = funcoesGerais.BuscaProximoNumeroTran(parametros.Empresa, parametros.Revenda, "VEI_PROPOSTA", "PROPOSTA", 1, "", 0, trans);

                    // The proposal starts in situation 'I' with no final negotiation;
                    // UpdateNegociacaoFinalVeiProposta sets it once the negotiation exists.
                    var veiProposta = new VeiPropostaModel
                    {
                        Empresa = parametros.Empresa,
                        Revenda = parametros.Revenda,
                        Vendedor = vendedorProposta,
                        Proposta = proposta,
                        NegociacaoFinal = null,
                        EmpresaVeiculo = parametros.Empresa,
                        Veiculo = parametros.Veiculo,
                        Contato = parametros.Contato,
                        DtaEmissao = DateTime.Now.Date,
                        Situacao = 'I',
                        CodtributacaoVeiculo = parametros.TributaVeiculoSaidaVeic
                    };

                    new VeiPropostaModulo(DbContext).InsertVeiPropostaSaidaVeiculo(veiProposta, trans);

                    somaIcmsRetido = parametros.SomaICMSRetidoNota ? 'S' : 'N';
                    somaPisCofinSt = parametros.SomaPISCOFINS ? 'S' : 'N';
                    descontarValorIcmsDesonerado = parametros.DescontarValorICMSDesoneradoNota ? 'S' : 'N';

                    motivoDesoneracao = parametros.MotivoIcmsDesonerado;

                    int numeroNegociacao = 1;

                    var veiculoNegocicaoModulo = new VeiNegociacaoModulo(DbContext);

                    // Negotiation 1 holds every value of the exit note, all three approvals set to
                    // 'A'. The IRRF rate, base and category are filled only when DescIR is
                    // positive; otherwise they are 0 or empty.
                    VeiNegociacaoModel veiNeg = new VeiNegociacaoModel
                    {
                        Empresa = parametros.Empresa,
                        Revenda = parametros.Revenda,
                        Proposta = proposta,
                        Negociacao = numeroNegociacao,
                        ValVeiculo = parametros.ValorVeiculo,
                        DtaNegociacao = DateTime.Now.Date,
                        AprFinanciamento = 'A',
                        AprGerencial = 'A',
                        AprFinanceira = 'A',
                        ValFrete = parametros.ValFrete,
                        ValSeguro = parametros.ValSeguro,
                        ValDesconto = parametros.ValDesconto,
                        ValEncargosFinanceiros = parametros.ValEncargosFinanceiros,
                        ValIpi = parametros.ValIpi,
                        BaseSubstTribut = parametros.ValBaseICMSRetido,
                        ValorSubstTribut = parametros.ValorICMSRetido,
                        ValOperacaoPropria = parametros.BaseOperPropria,
                        ValBaseIpi = parametros.ValBaseIpi,
                        SomaIpiBaseIcms = parametros.CheckboxSomaIpiBIcms ? 'S' : 'N',
                        ValBasePisSubtributa = parametros.BasepisRetido,
                        ValBaseCofinsSubtributa = parametros.BaseCofinsRetido,
                        ValPisSubstTributaria = parametros.ValpisRetido,
                        ValCofinsSubstTributa = parametros.ValCofinsRetido,
                        ValDescontoIrrf = parametros.DescIR,
                        ValBasePcc = parametros.ValBasePCC,
                        ValCsll = parametros.ValCsll,
                        SomaIcmsRetidoNota = somaIcmsRetido,
                        SomaPisCofinsSubst = somaPisCofinSt,
                        ValBaseIcms = parametros.BaseIcms,
                        ValIcms = parametros.ValorIcms,
                        IcmsDesonerado = parametros.ValIcmsDesonerado,
                        MotivoDesoneracao = motivoDesoneracao,
                        IcmsdesoneradoDescontadonota = descontarValorIcmsDesonerado,
                        PctIrrf = parametros.DescIR > 0 ? fatCliente.PctIrVeiculos : 0.0,
                        BaseDescontoIrrf = parametros.DescIR > 0 ? parametros.ValorTotal : 0,
                        DescCategoriaIrrf = parametros.DescIR > 0 ? "Veículo" : "",
                        ValFcpSt = parametros.ValorFcpST,
                        ValFcp = parametros.ValorFcp,
                        AliqFcp = parametros.AliqIcmsCombPobre,
                        Status = 'N'
                    };

                    veiculoNegocicaoModulo.CriaRegistroVeiNegociacao(veiNeg, trans);

                    // Runs after the negotiation insert, because it links the proposal to the
                    // negotiation just created.
                    new VeiPropostaModulo(DbContext).UpdateNegociacaoFinalVeiProposta(parametros.Empresa, parametros.Revenda, proposta, trans);

                    // Freight responsibility 0 maps to 'E' and 1 to 'F'; any other value or null
                    // leaves it null.
                    if (parametros.FreteConta != null)
                    {
                        switch (parametros.FreteConta)
                        {
                            case 0:
                                fretePorConta = 'E';
                                break;
                            case 1:
                                fretePorConta = 'F';
                                break;
                        }
                    }


                    var observacaoAlterada = parametros.ComboBoxObservacaoAlterada;

                    if (parametros.IndicadorPresenca != null)
                    {
                        // Screen presence index 0–4 maps to stored values 1, 2, 3, 4 and 9; other
                        // indexes leave it null.
                        switch (parametros.IndicadorPresenca)
                        {
                            case 0:
                                indicadorPresenca = 1;
                                break;
                            case 1:
                                indicadorPresenca = 2;
                                break;
                            case 2:
                                indicadorPresenca = 3;
                                break;
                            case 3:
                                indicadorPresenca = 4;
                                break;
                            case 4:
                                indicadorPresenca = 9;
                                break;
                        }
                    }
                    if (parametros.OrigemProcesso != null)
                    {
                        // Process origin indexes 0–4 are stored as is and index 5 is stored as 9;
                        // other indexes leave it null.
                        switch (parametros.OrigemProcesso)
                        {
                            case 0:
                                indicadorOrigemProcesso = 0;
                                break;
                            case 1:
                                indicadorOrigemProcesso = 1;
                                break;
                            case 2:
                                indicadorOrigemProcesso = 2;
                                break;
                            case 3:
                                indicadorOrigemProcesso = 3;
                                break;
                            case 4:
                                indicadorOrigemProcesso = 4;
                                break;
                            case 5:
                                indicadorOrigemProcesso = 9;
                                break;
                        }
                    }
                    if (parametros.AtoConcessorio != null)
                    {
                        // Concession-act indexes 0–4 map to 8, 10, 12, 14 and 15; other indexes
                        // leave it null.
                        switch (parametros.AtoConcessorio)
                        {
                            case 0:
                                tipoAtoConcessorio = 8;
                                break;
                            case 1:
                                tipoAtoConcessorio = 10;
                                break;
                            case 2:
                                tipoAtoConcessorio = 12;
                                break;
                            case 3:
                                tipoAtoConcessorio = 14;
                                break;
                            case 4:
                                tipoAtoConcessorio = 15;
                                break;
                        }
                    }

                    // Origin index 0 requires a concession act; without one the method throws,
                    // which rolls back the proposal and negotiation already inserted.
                    if (parametros.OrigemProcesso == 0)
                    {
                        if (parametros.AtoConcessorio == null)
                        {
                            parametros.AtoConcessorio = 0;
                            throw new BeltaroException("TIPO DE ATO CONCESSÓRIO na aba PROCESSO REFERENCIADO não foi informado. \r\n Pelo fato da origem ser SEFAZ por padrão preenchemos com 08 - Termo de Acordo");
                        }
                    }
                    if (parametros.CheckBoxConsumidorFinal)
                    {
                        checkBoxConsumidorFinal = 'S';
                    }
                    else
                    {
                        checkBoxConsumidorFinal = 'N';
                    }

                    var fatDadoAdicionalModel = new FatDadoAdicionalModel
                    {
                        Empresa = parametros.Empresa,
                        Revenda = parametros.Revenda,
                        Contato = parametros.Contato,
                        Origem = 'V',
                        ObservacaoPadrao = observacaoAlterada,
                        Transportador = parametros.Transportador,
                        PlacaTransportador = parametros.PlacaTransportador,
                        FretePorConta = fretePorConta,
                        ValFrete = parametros.ValFrete,
                        ValSeguro = parametros.ValSeguro,
                        ValEncargosFinanceiros = parametros.ValEncargosFinanceiros,
                        ObservacaoCapaNota = parametros.ObservacaoCorpoNota,
                        ObservacaoAlterada = parametros.ObservacaoAlterada,
                        QtdVolumes = parametros.QtdVolumes,
                        PesoLiquido = parametros.PesoLiquido,
                        Numero = parametros.Numero,
                        EspecieVolume = parametros.Especie,
                        PesoBruto = parametros.PesoBruto,
                        Marca = parametros.Marca,
                        Localizacao = parametros.Localizacao,
                        LocalEmbarque = parametros.LocalEmbarque,
                        UfEmbarque = parametros.Uf,
                        IndicadorPresenca = indicadorPresenca,
                        ConsumidorFinal = checkBoxConsumidorFinal,
                        NumProc = parametros.NumProcesso,
                        IndicadorOrigemProcesso = indicadorOrigemProcesso,
                        TipoAtoConcessorio = tipoAtoConcessorio,
                        ObsChmoradiaCampo = parametros.ObsChmoradiaCampo,
                        ObsChmoradiaDesc = parametros.ObsChmoradiaDesc
                    };

                    new FatDadoAdicionalModulo(DbContext).CriaRegistroFatDadoAdicional(fatDadoAdicionalModel, trans);

                    // The referenced note is stored only when all four fields are set and the note
                    // was confirmed as complementary; otherwise all four are null.
                    if (parametros.NumeroReferenciada != null && !string.IsNullOrEmpty(parametros.SerieReferenciada) && !string.IsNullOrEmpty(parametros.TransReferenciada) && parametros.ContadorReferenciada != null && parametros.NfComplementar)
                    {
                        nfReferencialNota = parametros.NumeroReferenciada;
                        nfReferencialSerie = parametros.SerieReferenciada;
                        nfReferencialTransacao = parametros.TransReferenciada;
                        nfReferencialContador = parametros.ContadorReferenciada;
                    }
                    else
                    {
                        nfReferencialNota = null;
                        nfReferencialSerie = null;
                        nfReferencialTransacao = null;
                        nfReferencialContador = null;
                    }

                    nfAjusteEstorno = parametros.AjusteEstorno ? 'S' : 'N';

                    var chaveAcessoNfRef = !String.IsNullOrEmpty(parametros.ChaveAcessoNfe) ? parametros.ChaveAcessoNfe : null;

                    // The cash-front entry uses the proposal number as its budget number and
                    // starts unsent to the tax authority. The register is looked up again, with
                    // .Value, after the check above passed.
                    var fatFrenteCaixaModel = new FatFrenteCaixaModel
                    {
                        Empresa = parametros.Empresa,
                        Revenda = parametros.Revenda,
                        Contato = parametros.Contato,
                        Origem = 'V',
                        Situacao = 'P',
                        TipoTransacao = parametros.TipoTransacao,
                        TipoOperacao = 'S',
                        NroOrcamento = proposta,
                        Caixa = new UsuariosModulo(DbContext).BuscaCaixaUsuarioRevenda(parametros.Empresa, parametros.Revenda, parametros.Usuario).Value,
                        TipoOs = "X",
                        NfReferencialNota = nfReferencialNota,
                        NfReferencialSerie = nfReferencialSerie,
                        NfReferencialTransacao = nfReferencialTransacao,
                        NfReferencialContador = nfReferencialContador,
                        NfAjusteEstorno = nfAjusteEstorno,
                        NfeReferencialChaveAcesso = chaveAcessoNfRef,
                        EnviadoSefaz = 'N'
                    };

                    new FatFrenteCaixaModulo(DbContext).CriaRegistroFatFrenteCaixa(fatFrenteCaixaModel, trans);

                    // The service record is created with origin 'V', situation 9 and zero mileage
                    // for the same contact.
                    var ofiAtendimento = new OfiAtendimento
                    {
                        Empresa = parametros.Empresa,
                        Revenda = parametros.Revenda,
                        Contato = parametros.Contato,
                        Origem = 'V',
                        Situacao = 9,
                        Kilometragem = 0,
                        Usuario = parametros.Usuario,
                        BrirazoSolicitacao = 0
                    };
                    ofiAtendimentoModulo.InserirOfiAtendimento(ofiAtendimento, trans);

                    var congelaValoresDaProposta = vei_Parametro.CongelarValoresProposta;
                    // Proposal values are frozen by chassis only when the vehicle parameter
                    // CongelarValoresProposta is 'S'.
                    if (congelaValoresDaProposta == 'S')
                    {
                        negociacaoFaaModulo.CongelaValoresDaProposta(parametros.Chassi, parametros.Empresa, parametros.Revenda, proposta, trans);
                    }


                    // The refers-to-other-note flag is 'S' only when NFRefNotaCancelada is set and
                    // a wrongly cancelled contact is given.
                    char? referenciaOutraNf = parametros.NFRefNotaCancelada ? 'S' : 'N';
                    if (parametros.ContatoCancelIndevida == null)
                    {
                        referenciaOutraNf = 'N';
                    }
                    if (parametros.Contato > 0)
                    {
                        cacContatoModulo.UpdateContatoIndevido(referenciaOutraNf, parametros.ContatoCancelIndevida, parametros.Empresa, parametros.Revenda, parametros.Contato, trans);
                    }

                    // For storage transaction types, NumeroReferenciada.Value is read, so a
                    // referenced note number must be present.
                    if (new FatTipoTransacaoModulo().VerificaTipoArmazenagem(parametros.TipoTransacao) == 'S')
                    {
                        if (!pecArmazenagemDevolucaoModulo.VerificaArmazenagem(parametros.Empresa, parametros.Revenda, (int)parametros.NumeroReferenciada.Value, parametros.SerieReferenciada, parametros.TransReferenciada, parametros.Usuario, parametros.Contato))
                        {
                            return "Exceção TIPO 'S' VerificaArmazenagem False";
                        }

                    }
                    // Payments are copied in the order returned, numbered from 1 under negotiation
                    // 1, each identified as "Outras".
                    var pagamentos = ofiFormaPagamentoModulo.GetOfiFormaPagamentoContato(parametros.Empresa, parametros.Revenda, parametros.Contato, trans);
                    var numeroPagamento2 = 1;
                    foreach (var pagamento in pagamentos)
                    {
                        var veiPagamento = new VeiPagamentoModel
                        {
                            Empresa = parametros.Empresa,
                            Revenda = parametros.Revenda,
                            Proposta = proposta,
                            Negociacao = numeroNegociacao,
                            NumeroPagamento = numeroPagamento2,
                            Condicao = pagamento.Condicao,
                            Identificacao = "Outras",
                            ValPagamento = pagamento.Valor,
                            Situacao = 'N'
                        };

                        new VeiPagamentoModulo(DbContext).PostVeiPagamento(veiPagamento, trans);
                        numeroPagamento2 += 1;
                    }

                    // Partilha devolutions (dealer DevolveComAdjudicacao 'S' and subtype "D")
                    // create the tax adjudication; its message is appended to the success text.
                    if (indSaidaDevolucaoPartilha && parametros.SubTipoTransacao == "D")
                    {
                        var pecasModel = new CriaAdjudicacaoImpostosRequest()
                        {
                            Empresa = parametros.Empresa,
                            Revenda = parametros.Revenda,
                            Cliente = parametros.Cliente.Value,
                            Contato = (int)parametros.Contato,
                            Usuario = parametros.Usuario,
                            TipoTransacaoNota1 = parametros.TipoTransacao,
                            TipoTransacaoNota2 = parametros.TipoTransacao,
                            DataProcessamento = DateTime.Now.Date,
                        };

                        mensagemRetorno = compartilhadoPecasFaturamentoModulo.CriaAdjudicacaoImpostos(pecasModel);
                    }
                    // Commit happens only after every insert above succeeded.
                    DbContext.CommitTransaction(trans);
                    return ($"Solicitação enviada para o frente de caixa. \r\n {mensagemRetorno}");

                }
                else
                    throw new BeltaroException("[Erro 2066] Usuário não possui caixa vinculado. Vincule um caixa para o usuário em Configuração - Cadastros - Menus/Usuários - Usuários e Permissões, aba [Acesso Menus], campo [Caixa].");
            }
            catch
            {
                // Any failure, including the BeltaroExceptions thrown above, undoes all writes of
                // this call before the exception reaches the caller.
                DbContext.RollbackTransaction(trans);
                throw;
            }
        }

        /// <summary>
        /// Validates the request and returns the exempt ICMS calculated for the vehicle, client,
        /// transaction and taxation. It throws for clients without ICMS as a discount, a missing
        /// vehicle or transaction, or a non-positive total.
        /// </summary>
        public decimal CalculaValorICMSDesonerado(CalculaValorIcmsDesoneradoRequest request)
        {
            var clienteModulo = new FatClienteModulo();
            var resposta = clienteModulo.DetalhesCliente(request.Cliente.Value).DadosCliente;
            // Only 'N' is rejected here, so a null IcmsComoDesconto passes this check.
            if (resposta.IcmsComoDesconto == 'N')
            {
                throw new BeltaroException("Cliente não possui ICMS como Desconto");
            }
            if (string.IsNullOrEmpty(request.Veiculo))
            {
                throw new BeltaroException("Veiculo inválido");
            }
            if ((request.Cliente == null) || (resposta == null))
            {
                throw new BeltaroException("Cliente inválido");
            }
            if (string.IsNullOrWhiteSpace(request.TipoTransacao))
            {
                throw new BeltaroException("Tipo de Transação inválido: não pode ser nulo ou vazio.");
            }
            // Missing values count as 0. For example, 50000 + 2000 − 1000 = 51000 passes, while a
            // zero vehicle value with no optional items fails.
            if (((request.ValorVeiculo ?? 0) + (request.ValorOpcionais ?? 0) - (request.ValorDesconto ?? 0)) <= 0)
            {
                throw new BeltaroException("Valor total inválido: deve ser maior que zero.");
            }
            var funcoesGerais = new FuncoesGerais();
            // Only ValorVeiculo goes into the calculation; optional items and discount serve only
            // the validation above. A missing taxation is passed as 0.
            var resultado = (decimal)funcoesGerais.CalculaICMSDesoneradoVeiculo(request.Veiculo, request.Cliente.Value, request.TipoTransacao, request.ComboBoxTributaVeiculo.GetValueOrDefault(0), (double)(request.ValorVeiculo ?? 0), request.Empresa, request.Revenda);
            return resultado;
        }

        /// <summary>
        /// Returns the warning only for presence option 0, a client UF different from the dealer's,
        /// and partilha enabled; otherwise it returns null. The text matches the UF switch made in
        /// TransacaoSaidaVeiculos.
        /// </summary>
        public string VerificaMensagemIndicaPresenca(int indicadorPresenca, string ufCliente, int empresa, int revenda)
        {
            bool acrescimoPartilha = GerRevendaModulo.GetAcrescimoPartilha(empresa, revenda);
            string ufRevenda = GerRevendaModulo.GetUF(empresa, revenda);

            if ((indicadorPresenca == 0 && ufCliente != ufRevenda) && acrescimoPartilha)
            {
                return "Muito Importante: Caso escolhas a opção 'Operação Presencial', será considerada a UF da sua Revenda, e Não a UF do cliente, para buscar a referência do CFO!";
            }

            return null;
        }
    }
}
