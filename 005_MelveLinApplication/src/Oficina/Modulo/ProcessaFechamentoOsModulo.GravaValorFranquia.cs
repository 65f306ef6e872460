/*
 * Reads billing and promotion data, decides whether parts and services go on separate invoices,
 * queues the closed OS for the cashier, and spreads ValFranquia as discounts over the OS's parts
 * and service lines. Every query and update goes through DbContext on the shared DbTransaction.
 * EnviaParaFrenteCaixa calls ObterNFSeparada first; the flags it sets then drive the origin, the
 * revision flag and the separate parts transaction of the FatFrenteCaixaModel. ObterNFSeparada
 * reads TotBrutoPecas and TotBrutoServicos, which GravaValorFranquia rebuilds from ObterItensOs.
 * GravaValorFranquia derives one discount factor for parts and one for services and writes a share
 * per line into OFI_PECA_OS and OFI_SERVICO_OS. It then puts each kind's rounding remainder on its
 * largest discounted line.
 */
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class ProcessaFechamentoOsModulo : BaseModulo, IProcessaFechamentoOsModulo
    {
        /// <summary>
        /// Reads the FAT_DADO_ADICIONAL row for this Empresa, Revenda and Contato whose ORIGEM
        /// equals the OS service type as a string; the column aliases map onto
        /// FechaOsFatDadosAdicionaisModel properties.
        /// </summary>
        private FechaOsFatDadosAdicionaisModel ObterFatDadosAdicionais()
        {
            const string sql = @" select FDA.EMPRESA as Empresa,
                                   FDA.REVENDA as Revenda,
                                   FDA.CONTATO as Contato,
                                   FDA.ORIGEM as Origem,
                                   FDA.VAL_ENCARGOS_FINANCEIROS as ValEncargosFinanceiros,
                                   FDA.VAL_FRETE as ValFrete,
                                   FDA.VAL_SEGURO as ValSeguro,
                                   FDA.VAL_EMBALAGEM as ValEmbalagem,
                                   FDA.INDICADOR_PRESENCA as IndicadorPresenca,
                                   FDA.CONSUMIDOR_FINAL as ConsumidorFinal
                              from FAT_DADO_ADICIONAL FDA
                             where EMPRESA = :Empresa
                               and REVENDA = :Revenda
                               and CONTATO = :Contato 
                               and ORIGEM = :TipoServicoOs ";

            // TipoServicoOsString is renamed so it binds to :TipoServicoOs; the other values bind
            // by their own property names.
            var parametros = new
            {
                Empresa,
                Revenda,
                Contato,
                TipoServicoOs = TipoServicoOsString
            };

            var dados = DbContext.Obter<FechaOsFatDadosAdicionaisModel>(sql, parametros, DbTransaction);

            return dados;
        }

        /// <summary>
        /// Returns true when the stock item is in at least one promotion of that Empresa and
        /// Revenda whose DTA_INICIO to DTA_FIM window contains today.
        /// </summary>
        public bool ItemEmPromocao(int empresa, int revenda, int itemEstoque)
        {
            // The date part only, so the single :Data value compared with both bounds is today at
            // midnight.
            var hoje = DateTime.Now.Date;

            const string sql = @"SELECT COUNT(*)
                          FROM PEC_ITEM_PROMOCAO IP, PEC_PROMOCAO PP
                         WHERE IP.EMPRESA = PP.EMPRESA
                           AND IP.REVENDA = PP.REVENDA
                           AND IP.PROMOCAO = PP.PROMOCAO
                           AND IP.EMPRESA = :Empresa
                           AND IP.REVENDA = :Revenda
                           AND IP.ITEM_ESTOQUE = :ItemEstoque
                           AND PP.DTA_INICIO <= :Data
                           AND PP.DTA_FIM >= :Data";

            var parametros = new
            {
                empresa,
                revenda,
                itemEstoque,
                Data = hoje
            };

            // Any positive count means the item is promoted, so several overlapping promotions
            // give the same result as one.
            var possuiPromocao = DbContext.ObterScalar<int>(sql, parametros, DbTransaction) > 0;
            return possuiPromocao;
        }

        /// <summary>
        /// Sets ImprimeNFSeparada and ImprimeNFSeparadaGar from Revenda and Oficina parameters; the
        /// rules run in order and the first one that matches returns.
        /// </summary>
        private void ObterNFSeparada()
        {
            // Both flags start false, so when the outer condition fails or no rule matches, no
            // split is made.
            ImprimeNFSeparada = false;
            ImprimeNFSeparadaGar = false;
            // A split is considered only when UsaNfe is 'S', at least one of the two separate-form
            // options is 'S', and both gross totals are positive; an OS with only parts or only
            // services never splits.
            if (Parametros.Revenda.UsaNfe == 'S' && (Parametros.Revenda.ImprimeNfservicosOutroform == 'S' || Parametros.Revenda.ImpnfPecservFormSeparado == 'S') && TotBrutoServicos > 0m && TotBrutoPecas > 0m)
            {
                // EmitirNfeConjugada 'S' overrides every later rule and keeps a single invoice.
                if (Parametros.Revenda.EmitirNfeConjugada == 'S')
                {
                    ImprimeNFSeparada = false;
                    ImprimeNFSeparadaGar = false;
                    return;
                }
                // For type 'I' with ImprimeServicoNF 'N' or no TipoIndustrializacao, no split is
                // made even if a later rule would match.
                if (TipoServicoOs == 'I' && (ImprimeServicoNF == 'N' || !TipoIndustrializacao.HasValue))
                {
                    ImprimeNFSeparada = false;
                    return;
                }
                // With NfGarantiaSeparada on, types 'G' and 'C' split and also set
                // ImprimeNFSeparadaGar, which EnviaParaFrenteCaixa feeds into NfRevisaoSeparada.
                if (Parametros.Oficina.NfGarantiaSeparada == 'S' && (TipoServicoOs == 'G' || TipoServicoOs == 'C'))
                {
                    ImprimeNFSeparada = true;
                    ImprimeNFSeparadaGar = true;
                    return;
                }
                if (Parametros.Revenda.ImpnfPecservFormSeparado == 'S')
                {
                    ImprimeNFSeparada = true;
                    return;
                }
                // Reaching here means only ImprimeNfservicosOutroform was 'S'; the split happens
                // unless PerguntaSeparaPecServ is 'S', in which case ImprimeNFSeparada stays
                // false.
                if (Parametros.Revenda.PerguntaSeparaPecServ != 'S')
                {
                    ImprimeNFSeparada = true;
                }
            }
        }

        /// <summary>
        /// Builds a pending ('P') FatFrenteCaixaModel from the OS's clients, tax values and invoice
        /// choices, then stores it through fatFrenteCaixaModulo.
        /// </summary>
        private void EnviaParaFrenteCaixa()
        {
            // Must run first: the revision flag of the record, the origin and the separate parts
            // transaction below all read ImprimeNFSeparada or ImprimeNFSeparadaGar.
            ObterNFSeparada();

            // In NfRevisaoSeparada, && binds tighter than ||. The value is 'S' when
            // ImprimeNFSeparadaRev or ImprimeNFSeparadaGar is set, or when Marca is CITR or PEUG
            // and ContatosOSSelec is not empty. A null CondicaoPagDiferente is stored as 'N'.
            FatFrenteCaixaModel fatFrenteCaixa = new FatFrenteCaixaModel
            {
                Empresa = Empresa,
                Revenda = Revenda,
                Contato = Contato,
                Seguradora = Seguradora,
                Situacao = 'P',
                TipoTransacao = TransacaoNF,
                TipoOs = TipoServicoOsString,
                TipoOperacao = 'S',
                Caixa = (int)Parametros.UsuarioRevenda.Caixa,
                UsuarioEnvouOsfrcx = Usuario,
                EnviadoSefaz = 'N',
                ClienteEmissaoNf = ClienteNf,
                ClienteFaturamento = ClienteFaturamento,
                ClienteEmissaoNfS = ClienteNfSer,
                ClienteFaturamentoS = ClienteFaturamentoServ,
                ValBasePcc = BasePCCCSLL,
                ValPisSt = ValPISST,
                ValCofinsSt = ValCOFINSST,
                ValCsll = ValCSLL,
                ValIcmsComoDesconto = ValICMSComoDesconto,
                ValInssRetido = TotInssRetido,
                AliquotaIssqn = PctISSQNFM,
                CepLocalServico = CEPLocalServicoFM,
                PctBaseInss = PctBaseINSSFM,
                BaseInss = BaseINSSFM,
                CodigosPagtoIrReinf = CodigoPagtoIRReinf,
                CodigosPagtoPccReinf = CodigoPagtoPCCReinf,
                NfRevisaoSeparada = (ImprimeNFSeparadaRev ||
                                     ImprimeNFSeparadaGar ||
                                     (Parametros.Revenda.Marca is "CITR" or "PEUG") && ContatosOSSelec.Count > 0)
                                    ? 'S'
                                    : 'N',
                DtaNfdesclivreGarantia = DataNotaGarantiaDL,
                NnfDesclivreGarantia = NotaGarantiaDL,
                DtaRecebeuGarantia = DataRecGarantia,
                NnfRecebeuGarantia = NotaRecGarantia,
                BaseIssqnBruta = DescontoIncondicional ? 'S' : 'N',
                CondicaopagDiferente = CondicaoPagDiferente ?? 'N',
                IcmsdesoneradoDescontadonota = ICMSDESONERADODESCONTADONOTA,
                TipoIndustrializacao = TipoIndustrializacao,
                CalcularIcmsStBruto = CalcularICMSSTBruto,
            };

            // Type 'F' takes precedence over the split flag when Origem is chosen.
            if (TipoServicoOs == 'F')
                // Faturamento direto
                fatFrenteCaixa.Origem = 'F';
            else if (ImprimeNFSeparada)
                // Nota fiscal separada
                fatFrenteCaixa.Origem = 'S';
            else
                // Nota fiscal original
                fatFrenteCaixa.Origem = 'O';

            // The separate parts invoice gets its own transaction type only when split. 'E'/'R'
            // and 'G'/'C' never overlap, so at most one assignment runs, and a null parameter
            // leaves the field unset.
            if (ImprimeNFSeparada)
            {
                if (TipoServicoOs is 'E' or 'R' && Parametros.Oficina.TipoTransacaoExtPecas != null)
                    fatFrenteCaixa.TipoTransacaoPecasNfsep = Parametros.Oficina.TipoTransacaoExtPecas;
                if ((TipoServicoOs is 'G' or 'C') && Parametros.Oficina.TipoTransacaoGarPecas != null)
                    fatFrenteCaixa.TipoTransacaoPecasNfsep = Parametros.Oficina.TipoTransacaoGarPecas;
            }

            // An OS with parts but no gross services is billed as parts only, so TipoTransacao is
            // replaced by the configured parts type for its OS type; if none is configured,
            // TransacaoNF stays.
            if (TotBrutoServicos == 0 && TotBrutoPecas > 0)
            {
                if (TipoServicoOs is 'E' or 'R' && Parametros.Oficina.TipoTransacaoExtPecas != null)
                {
                    fatFrenteCaixa.TipoTransacao = Parametros.Oficina.TipoTransacaoExtPecas;
                }
                else if ((TipoServicoOs is 'G' or 'C') && Parametros.Oficina.TipoTransacaoGarPecas != null)
                {
                    fatFrenteCaixa.TipoTransacao = Parametros.Oficina.TipoTransacaoGarPecas;
                }
            }

            // Each Reinf code is kept only when the other code on the Request is positive; a null
            // or non-positive counterpart clears it, because a lifted comparison with null is
            // false. Example: request PCC 0 and IR 5 gives IR null but copies PCC 0.
            if (Request.CodigoPagtoPccReinf > 0)
            {
                // When the request has no IR code, the value set from CodigoPagtoIRReinf in the
                // initializer is kept.
                if (Request.CodigoPagtoIrReinf.HasValue)
                    fatFrenteCaixa.CodigosPagtoIrReinf = Request.CodigoPagtoIrReinf;
            }
            else
            {
                fatFrenteCaixa.CodigosPagtoIrReinf = null;
            }

            if (Request.CodigoPagtoIrReinf > 0)
            {
                if (Request.CodigoPagtoPccReinf.HasValue)
                    fatFrenteCaixa.CodigosPagtoPccReinf = Request.CodigoPagtoPccReinf;
            }
            else
            {
                fatFrenteCaixa.CodigosPagtoPccReinf = null;
            }

            // Written on DbTransaction, the same transaction as the rest of the closing's database
            // work.
            fatFrenteCaixaModulo.CriaRegistroFatFrenteCaixa(fatFrenteCaixa, DbTransaction);
        }

        /// <summary>
        /// Spreads Parametros.OrdemServico.ValFranquia over the OS's parts and service lines as
        /// extra discount, stores each line's share, then corrects the rounding on one line of each
        /// kind.
        /// </summary>
        public void GravaValorFranquia()
        {
            // Lancamento numbers of the largest discounted part and service; the rounding
            // corrections below are written to these lines.
            int nroLancamento = 0;
            int nroLancamentoServ = 0;

            // Once computed, the parts and service factors are fractions of a line's net value,
            // not percentages; fixPercFranquia holds whichever factor the current loop applies.
            decimal fixPercFranquia = 0;
            decimal fixPercFranquiaPecas = 0;
            decimal fixPercFranquiaServ = 0;
            decimal dlcDescAtual;
            decimal dlcDescNovo = 0;
            decimal dlcValDescontoCalc;
            decimal dlcValDiferenca = 0;
            decimal dlcTotDescPecas = 0;
            decimal dlcTotDescServ = 0;
            // fixValorTotal is reused: first as the OS base total, then as the largest line amount
            // in each loop, then as the parts target.
            decimal fixValorTotal = 0;
            decimal fixMaiorTot = 0;

            // Cleared before the base total is built, so TotIssRetido adds nothing to
            // fixValorTotal below.
            TotIssRetido = 0;

            // Net totals subtract line discounts and gross totals do not. Example: parts 2 x 50.00
            // with a 10.00 discount give TotPecas 90.00 and TotBrutoPecas 100.00.
            var itensOs = ObterItensOs();
            TotPecas = itensOs.Where(x => x.Tipo == 'P').Sum(x => x.Qtde * x.ValUnitario - x.ValDesconto).Arredonda(2);
            TotBrutoPecas = itensOs.Where(x => x.Tipo == 'P').Sum(x => x.Qtde * x.ValUnitario).Arredonda(2);
            TotServicos = itensOs.Where(x => x.Tipo == 'S').Sum(x => x.Qtde * x.ValUnitario - x.ValDesconto).Arredonda(2);
            TotBrutoServicos = itensOs.Where(x => x.Tipo == 'S').Sum(x => x.Qtde * x.ValUnitario).Arredonda(2);

            try
            {
                // This exception is also caught below and wrapped with the general franchise
                // failure message.
                if (Parametros == null)
                    throw new BeltaroException("Os Parametros de fechamento de OS não foram carregados.");

                // Foi alterado o calculo para considerar a forma de calcular o desconto por parametro
                switch (Parametros?.Oficina?.CalcularFranquiaDesconto)
                {
                    // In mode 'S' the base is net parts plus net services plus the withheld PCC
                    // values, minus withheld ICMS and FCP ST.
                    case 'S':  // Define o preço da OS com desconto
                        fixValorTotal = TotPecas + TotServicos + TotPCCCSLL + TotPCCPisCofinsST + TotIssRetido - PvTotICMSRetido - PvFCPST;
                        break;
                    // Any other value, null included, starts from TotGeral plus ValFranquia and
                    // applies the same adjustments.
                    default: // Define o preço da OS compara sem o desconto
                        fixValorTotal =
                            TotGeral + Parametros.OrdemServico.ValFranquia + TotPCCCSLL + TotPCCPisCofinsST + TotIssRetido -
                            PvTotICMSRetido - PvFCPST;
                        break;
                }

                // Calcula o percentual do valor da franquia que deve ser garantido como desconto em peças e serviços.
                if (Parametros.OrdemServico.ValFranquiaPecas + Parametros.OrdemServico.ValFranquiaServicos > 0)
                {
                    // Each explicit franchise value is first expressed as a percentage of
                    // ValFranquia and then turned into a fraction of the matching total; this
                    // reduces to ValFranquiaPecas / total. Example: ValFranquia 300,
                    // ValFranquiaPecas 100 and a total of 500 give 33.33...% and then 0.2.
                    fixPercFranquiaPecas =
                        Parametros.OrdemServico.ValFranquiaPecas / Parametros.OrdemServico.ValFranquia * 100;
                    fixPercFranquiaServ =
                        Parametros.OrdemServico.ValFranquiaServicos / Parametros.OrdemServico.ValFranquia * 100;

                    // Foi alterado o calculo para considerar a forma de calcular o desconto por parametro
                    switch (Parametros?.Oficina?.CalcularFranquiaDesconto)
                    {
                        // Mode 'S' divides by net totals and the default by gross totals; when a
                        // total is zero, the percentage from above is left in the variable.
                        case 'S':  // Define o preço da OS com desconto
                            if (TotPecas > 0)
                                fixPercFranquiaPecas = Parametros.OrdemServico.ValFranquia * fixPercFranquiaPecas / 100 / TotPecas;
                            if (TotServicos > 0)
                                fixPercFranquiaServ = Parametros.OrdemServico.ValFranquia * fixPercFranquiaServ / 100 / TotServicos;
                            break;
                        default: // Define o preço da OS compara sem o desconto
                            if (TotBrutoPecas > 0)
                                fixPercFranquiaPecas = Parametros.OrdemServico.ValFranquia * fixPercFranquiaPecas / 100 / TotBrutoPecas.Value;
                            if (TotBrutoServicos > 0)
                                fixPercFranquiaServ = Parametros.OrdemServico.ValFranquia * fixPercFranquiaServ / 100 / TotBrutoServicos.Value;
                            break;
                    }
                }
                else
                {
                    // Foi alterado o calculo para considerar a forma de calcular o desconto por parametro
                    switch (Parametros?.Oficina?.CalcularFranquiaDesconto)
                    {
                        case 'S': // Considera qual o percentual do valor total de peças/serviços em relação ao total da OS e calcula a partir do valor da franquia o valor que deve ser garantido como desconto em peças/serviços.
                            // Without explicit values, each kind gets its share of fixValorTotal
                            // as a percentage rounded to two decimals, so both factors come out
                            // near ValFranquia / fixValorTotal. Example: ValFranquia 200, TotPecas
                            // 600 and fixValorTotal 1000 give 60.00% and 200 * 60 / 100 / 600 =
                            // 0.2.
                            if (TotPecas > 0)
                                fixPercFranquiaPecas = Parametros.OrdemServico.ValFranquia *
                                                       (TotPecas * 100 / fixValorTotal).Arredonda(2) / 100 /
                                                       TotPecas;
                            if (TotServicos > 0)
                                fixPercFranquiaServ = Parametros.OrdemServico.ValFranquia *
                                                      (TotServicos * 100 / fixValorTotal).Arredonda(2) / 100 /
                                                      TotServicos;
                            break;
                        default: // Considera qual o percentual do valor bruto de peças/serviços em relação ao total da OS e calcula a partir do valor da franquia o valor que deve ser garantido como desconto em peças/serviços.
                            // Same derivation on the gross totals; the casts unwrap the nullable
                            // gross values.
                            if (TotBrutoPecas > 0)
                                fixPercFranquiaPecas = Parametros.OrdemServico.ValFranquia *
                                                       ((decimal)TotBrutoPecas * 100 / fixValorTotal).Arredonda(2) / 100 /
                                                       (decimal)TotBrutoPecas;
                            if (TotBrutoServicos > 0)
                                fixPercFranquiaServ = Parametros.OrdemServico.ValFranquia *
                                                      ((decimal)TotBrutoServicos * 100 / fixValorTotal).Arredonda(2) / 100 /
                                                      (decimal)TotBrutoServicos;
                            break;
                    }
                }

                // If the parts factor is not positive, fixPercFranquia keeps its initial 0 and
                // parts get no discount.
                if (fixPercFranquiaPecas > 0)
                    fixPercFranquia = fixPercFranquiaPecas;

                // From here fixValorTotal tracks the largest unit price times quantity among parts
                // that received a discount.
                fixValorTotal = 0;

                foreach (var pecasOs in PecasOs)
                {
                    // Only lines of the OS's own service type are touched.
                    if (pecasOs.TipoServicoOs == TipoServicoOs)
                    {
                        // The default mode discounts every such line; mode 'S' discounts only
                        // lines whose AcrescimoDesconto is set and is neither 'N' nor 'A'.
                        if (Parametros?.Oficina?.CalcularFranquiaDesconto != 'S' || pecasOs.AcrescimoDesconto is not null and not 'N' and not 'A')
                        {
                            foreach (var pecasOsUpd in ObterPecasOsParaUpdate(pecasOs.ItemEstoque))
                            {
                                // Rows that already carry a non-zero franchise discount are
                                // skipped and left out of dlcTotDescPecas, so running this again
                                // does not add a second discount to them.
                                if (pecasOsUpd.ValDescontoFranquia == null || pecasOsUpd.ValDescontoFranquia == 0)
                                {
                                    // Net value after returns and the existing discount. Example:
                                    // 3 x 20.00 with 1 returned and a 4.00 discount gives 36.00,
                                    // and factor 0.2 then gives 7.20.
                                    dlcDescAtual = (pecasOsUpd.ValUnitario * (pecasOsUpd.Quantidade - pecasOsUpd.QtdDevolvida)).Arredonda(2) - pecasOsUpd.ValDesconto;
                                    dlcDescAtual = dlcDescAtual.Arredonda(2);

                                    // Rows with zero or negative quantity get a zero franchise
                                    // discount.
                                    if (pecasOsUpd.Quantidade > 0)
                                        dlcDescNovo = (dlcDescAtual * fixPercFranquia).Arredonda(2);
                                    else
                                        dlcDescNovo = 0;

                                    // The largest line is measured on the full quantity, returns
                                    // ignored; only lines with a positive new discount qualify,
                                    // and on a tie the first line found is kept.
                                    fixMaiorTot = pecasOsUpd.ValUnitario * pecasOsUpd.Quantidade;

                                    if (dlcDescNovo > 0 && fixMaiorTot > fixValorTotal)
                                    {
                                        nroLancamento = pecasOsUpd.NroLancamento;
                                        fixValorTotal = fixMaiorTot;
                                    }

                                    // The row object is changed first because its properties
                                    // supply the UPDATE's bind values, keys included.
                                    pecasOsUpd.ValDescontoFranquia = dlcDescNovo;
                                    pecasOsUpd.ValDesconto = pecasOsUpd.ValDesconto + dlcDescNovo;
                                    // ValUnitarioImp takes the undiscounted unit price.
                                    pecasOsUpd.ValUnitarioImp = pecasOsUpd.ValUnitario;
                                    dlcTotDescPecas = dlcTotDescPecas + dlcDescNovo;

                                    var sql = @"UPDATE OFI_PECA_OS set VAL_DESCONTO_FRANQUIA = :ValDescontoFranquia,
                                                               VAL_DESCONTO = :ValDesconto,
                                                               VAL_UNITARIO_IMP = :ValUnitarioImp
                                                 where EMPRESA = :Empresa
                                                   and REVENDA = :Revenda
                                                   and NRO_OS = :NroOs
                                                   and NRO_LANCAMENTO = :NroLancamento
                                                   and ITEM_ESTOQUE = :ItemEstoque ";
                                    DbContext.Execute(sql, pecasOsUpd, DbTransaction, true);
                                }
                            }
                        }
                    }
                }

                // Services switch to their own factor, or to 0; with 0, each selected service line
                // is still written, with a zero franchise discount.
                if (fixPercFranquiaServ > 0)
                    fixPercFranquia = fixPercFranquiaServ;
                else
                    fixPercFranquia = 0;

                // Reset so the search for the largest line starts over for services.
                fixValorTotal = 0;

                foreach (var servicosOs in ServicosOs)
                {
                    if (servicosOs.TipoServicoOs == TipoServicoOs)
                    {
                        // Unlike the parts test, a null AcrescimoDesconto passes this test in mode
                        // 'S'.
                        if (Parametros?.Oficina?.CalcularFranquiaDesconto != 'S' || servicosOs.AcrescimoDesconto is not 'N' and not 'A')
                        {
                            // Only lines with positive quantity are discounted and written.
                            if (servicosOs.Quantidade > 0)
                            {
                                // Net service value after the current discount. Example: 2 x 75.00
                                // with no discount gives 150.00, and factor 0.2 gives 30.00.
                                dlcDescAtual = ((servicosOs.ValServico * servicosOs.Quantidade).Arredonda(2) - servicosOs.ValDesconto);
                                dlcDescAtual = dlcDescAtual.Arredonda(2);

                                dlcDescNovo = (dlcDescAtual * fixPercFranquia).Arredonda(2);

                                fixMaiorTot = servicosOs.ValServico * servicosOs.Quantidade;

                                if (dlcDescNovo > 0 && fixMaiorTot > fixValorTotal)
                                {
                                    nroLancamentoServ = servicosOs.NroLancamento;
                                    fixValorTotal = fixMaiorTot;
                                }

                                dlcTotDescServ += dlcDescNovo;

                                // ValDesconto adds the new share to the discount held in
                                // servicosOs, and ValServicoImp takes the undiscounted price.
                                object dados = new
                                {
                                    Empresa,
                                    Revenda,
                                    NroOs,
                                    servicosOs.NroLancamento,
                                    servicosOs.Servico,
                                    ValDescontoFranquia = dlcDescNovo,
                                    ValDesconto = servicosOs.ValDesconto + dlcDescNovo,
                                    ValServicoImp = servicosOs.ValServico,
                                    Contato = servicosOs.Contato,
                                    NroSolicitacao = servicosOs.NroSolicitacao
                                };

                                var sql = @"update OFI_SERVICO_OS set VAL_DESCONTO_FRANQUIA = :ValDescontoFranquia,
                                                                          VAL_DESCONTO = :ValDesconto,
                                                                          VAL_SERVICO_IMP = :ValServicoImp
                                     where EMPRESA = :Empresa
                                       and REVENDA = :Revenda
                                       and NRO_OS = :NroOs
                                       and NRO_LANCAMENTO = :NroLancamento
                                       and SERVICO = :Servico ";
                                DbContext.Execute(sql, dados, DbTransaction, true);
                            }
                        }
                    }
                }

                // Parts rounding correction: the target is the parts total times the parts factor,
                // and a gap beyond 0.005 goes to line nroLancamento. Example: three parts with a
                // net of 33.33 each and factor 0.2 get 6.67 each, 20.01 in all; the target is
                // 99.99 * 0.2 = 20.00, so -0.01 is added.
                if (dlcTotDescPecas > 0)
                {
                    // Foi alterado o calculo para considerar a forma de calcular o desconto por parametro
                    switch (Parametros?.Oficina?.CalcularFranquiaDesconto)
                    {
                        case 'S':
                            fixValorTotal = (TotPecas * fixPercFranquiaPecas).Arredonda(2);
                            break;
                        default:
                            fixValorTotal = (TotBrutoPecas.GetValueOrDefault() * fixPercFranquiaPecas).Arredonda(2);
                            break;
                    }

                    // se o valor do campo não é igual ao valor da franquia
                    if (CNPUtils.CompareValue(dlcTotDescPecas, fixValorTotal, 0.005) != 0)
                    {
                        // The match is on NRO_LANCAMENTO without ITEM_ESTOQUE, so every OS row
                        // with that number gets the difference, and both columns move by the same
                        // amount.
                        var sql = @"UPDATE OFI_PECA_OS set VAL_DESCONTO = VAL_DESCONTO + :dlcDiferenca,
                                                    VAL_DESCONTO_FRANQUIA = VAL_DESCONTO_FRANQUIA + :dlcDiferenca2
                                  where EMPRESA = :Empresa
                                    and REVENDA = :Revenda
                                    and NRO_OS = :NroOs
                                    and NRO_LANCAMENTO = :nroLancamento ";

                        // The difference is negative when the lines were over-discounted, so it
                        // lowers the discount.
                        dlcDescAtual = fixValorTotal - dlcTotDescPecas;
                        dlcValDiferenca = dlcDescAtual;

                        // dlcTotDescPecas now equals the target and feeds the service target
                        // below.
                        dlcTotDescPecas = dlcTotDescPecas + dlcDescAtual;

                        var dados = new
                        {
                            dlcDiferenca = dlcValDiferenca,
                            dlcDiferenca2 = dlcValDiferenca,
                            Empresa,
                            Revenda,
                            NroOs,
                            nroLancamento
                        };
                        DbContext.Execute(sql, dados, DbTransaction, true);
                    }
                }

                // Services take the rest of ValFranquia: their target is ValFranquia minus the
                // corrected parts discount. Example: ValFranquia 200, parts at 120.00 and services
                // at 79.98 put +0.02 on line nroLancamentoServ. Skipped when no service received a
                // discount.
                if (dlcTotDescServ > 0)
                {
                    dlcValDescontoCalc = (Parametros.OrdemServico.ValFranquia - dlcTotDescPecas);
                    // se o valor do campo não é igual ao valor da franquia
                    if (CNPUtils.CompareValue(dlcTotDescServ, dlcValDescontoCalc, 0.005) != 0)
                    {
                        // Same single-line correction as for parts, keyed only by
                        // nroLancamentoServ on this OS.
                        var sql = @"UPDATE OFI_SERVICO_OS set VAL_DESCONTO = VAL_DESCONTO + :dlcDiferenca,
                                                       VAL_DESCONTO_FRANQUIA = VAL_DESCONTO_FRANQUIA + :dlcDiferenca2
                              where EMPRESA = :Empresa
                                and REVENDA = :Revenda
                                and NRO_OS = :NroOs
                                and NRO_LANCAMENTO = :nroLancamentoServ ";

                        dlcDescAtual = dlcValDescontoCalc - dlcTotDescServ;
                        dlcValDiferenca = dlcDescAtual;

                        dlcTotDescServ = dlcTotDescServ + dlcDescAtual;

                        var dados = new
                        {
                            dlcDiferenca = dlcValDiferenca,
                            dlcDiferenca2 = dlcValDiferenca,
                            Empresa,
                            Revenda,
                            NroOs,
                            nroLancamentoServ
                        };
                        DbContext.Execute(sql, dados, DbTransaction, true);
                    }
                }
            }
            catch (Exception e)
            {
                // Every failure inside the try, including the Parametros check, is raised again as
                // a BeltaroException that carries the inner exception, its message and a stack
                // trace with file information.
                throw new BeltaroException(e, "Falha ao calcular e gravar valores da franquia.", e.Message, new StackTrace(true));
            }

        }
    }
}
