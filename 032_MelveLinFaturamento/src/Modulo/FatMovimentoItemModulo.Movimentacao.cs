/*
 * Reads the money and tax amounts of the lines of one fiscal note so they can be passed on as a
 * list of ServicoDataSet rows; for kind 'O' it reads the lines of one service order instead. One
 * method chooses one of five SQL SELECT texts by a one-character item kind. When the chosen text
 * has no WHERE clause, it adds the matching one. It then runs the query through the inherited
 * DbContext with named bind parameters. Each SELECT returns mostly the same column aliases and
 * puts a literal 0 in place of any amount its source table does not hold, so the rows have nearly
 * the same shape whatever the kind.
 */
using MelveLin.DTO.Models;
using MelveLin.Utils;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using MelveLin.DTO.Models.IntegracaoContabil;
using MelveLin.Infra.Modulos;

namespace MelveLin.Faturamento.Modulo
{
    public partial class FatMovimentoItemModulo : BaseModulo
    {
        /// <summary>
        /// Fills dataSetServico with the rows for the kind given by item and returns true when at
        /// least one row came back. The first six arguments identify the note: company, branch
        /// (revenda), note number, counter, series and transaction type, matched against the key
        /// columns of the same names. For 'O' only company, branch and nroNF are used, and nroNF is
        /// compared with the order number NRO_OS instead of a note number. The out list is always
        /// assigned from the query call, so callers can read it even when the result is false.
        /// </summary>
        public bool PegaMovimentacao(out List<ServicoDataSet> dataSetServico, int codEmpresa, int codRevenda, int nroNF, int contador, string serieNF, string transacao, char item)
        {
            // Starts empty so the variable is definitely assigned when item matches no case below.
            // The text is then built only by the switch and by the WHERE step after it.
            string query = "";

            // The match is on the exact character, so lower-case letters match no case. Each case
            // assigns a complete SELECT. P and O carry their own WHERE clause, while S, V and L
            // get theirs appended after the switch.
            switch (item)
            {
                // Product lines: reads FAT_MOVIMENTO_ITEM joined to the note header
                // FAT_MOVIMENTO_CAPA on all six key columns, with the filter written inline.
                case 'P':
                    // Desconto depends on the header flag SOMA_ICMS_RETIDO. With 'S' the
                    // withheld-ICMS discount is added, a null counting as 0: VAL_DESCONTO 10 and
                    // DESCONTO_ICMS_RETIDO 2.5 give 12.5, while with any other flag value the
                    // result is 10. Amounts that product lines lack, such as ISSQN retention,
                    // INSS, MEI, DIFAL FCP and FunRural, are fixed at 0. Here the partilha columns
                    // are aliased ValIcmsPartilRem and ValIcmsPartilDest; the vehicle and
                    // free-description selects name them ValIcmsPartilUFRem and
                    // ValIcmsPartilUFDest. ValFcpStARecolher is coalesced, so a null reads as 0.
                    query = @"SELECT FMI.VAL_TOTAL_NOTA_ITEM Venda,
                                              (case when FMC.SOMA_ICMS_RETIDO = 'S'
                                                    then FMI.VAL_DESCONTO + coalesce(FMI.DESCONTO_ICMS_RETIDO, 0)
                                                    else FMI.VAL_DESCONTO end) Desconto,
                                              FMI.VAL_CUSTO_MEDIO Custo,
                                              FMI.VAL_ICMS Icms,
                                              FMI.VAL_ICMS_RETIDO ValIcmsRetido,
                                              FMI.VALOR_ICMS_AUX_OUTROS ValorIcmsAuxOutros,
                                              FMI.VAL_IPI Ipi, 
                                              FMI.VAL_EMBALAGEM Embalagem,
                                              FMI.VAL_PIS Pis,
                                              FMI.VAL_COFINS Cofins,
                                              FMI.VAL_CSLL Csll,
                                              FMI.VAL_PIS_SUBTRIBUTARIA PisST,
                                              FMI.VAL_COFINS_SUBST_TRIBUTARIA CofinsST,
                                              0 PlanoCapitalizacao,
                                              0 ISSQNRetido,
                                              FMI.VAL_FRETE Frete,
                                              FMI.VAL_SEGURO Seguro,
                                              FMI.VAL_ICMS_FRETE_SEGURO IcmsFreteSeguro,
                                              FMI.VAL_EMBALAGEM ValEmbalagem,
                                              FMI.VAL_DESCONTO_IRRF ValIrrf,
                                              FMI.VAL_ENCARGOS_FINANCEIROS ValEncargos,
                                              FMI.ITEM_ESTOQUE ItemEstoque,
                                              0 ValInssRetido,
                                              0 ValInssRetidoEmpresa,
                                              FMI.VALOR_ICMSRET_ARESSARCIR ValorIcmsRetARessarcir,
                                              FMI.VALOR_ICMSRET_ARECOLHER ValorIcmsRetARecolher,
                                              FMI.VAL_ICMS_RETIDO_PF ValIcmsRetidoPF,
                                              FMI.VAL_PIS_FPF ValPisFPF,
                                              FMI.VAL_COFINS_FPF ValCofinsFPF,
                                              FMI.VAL_DESP_ADUANEIRA ValDespAduaneira,
                                              FMI.IMPOSTO_IMPORTACAO ImpostoImportacao,
                                              FMI.SECAO_OFICINA SecaoOficina,
                                              FMI.VAL_MAJORACAO_COFINS ValMajoracaoCofins,
                                              FMI.VAL_PIS_OUTROS PisOutros,
                                              FMI.VAL_COFINS_OUTROS CofinsOutros,
                                              FMI.VAL_ICMS_PARTIL_UF_REM ValIcmsPartilRem,
                                              FMI.VAL_ICMS_PARTIL_UF_DEST ValIcmsPartilDest,
                                              FMI.VAL_ICMS_COMB_POBREZA ValIcmsCombPobreza,
                                              FMI.DIFERENCA_ICMS_REDUZIDO DiferencaIcmsReduzido,
                                              0 ValSomaMei,
                                              FMI.VAL_CREDITO_ICMS_SIMPLES_NAC ValCreditoIcmsSimplesNac,
                                              FMI.SOMA_ICMSRET_TOTALNOTA SomaIcmsRetTotalNota,
                                              FMI.VAL_FCP_ST ValFcpST,
                                              0 ValIcmsAntecipado,
                                              FMI.VAL_FRETE_PF ValFretePF,
                                              FMI.VAL_ICMS_FRETE_PF ValIcmsFretePF,
                                              0 ValDifalFCP,
                                              COALESCE(FMI.VAL_FCP_ST_ARECOLHER, 0) ValFcpStARecolher,
                                              0 FunRural
                                         from FAT_MOVIMENTO_ITEM FMI
                                              inner join FAT_MOVIMENTO_CAPA FMC on
                                                         (FMC.EMPRESA = FMI.EMPRESA
                                                      and FMC.REVENDA = FMI.REVENDA
                                                      and FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL
                                                      and FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL
                                                      and FMC.CONTADOR = FMI.CONTADOR
                                                      and FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO)
                                        where FMI.EMPRESA = :codEmpresa
                                          and FMI.REVENDA = :codRevenda
                                          and FMI.NUMERO_NOTA_FISCAL = :nroNF
                                          and FMI.SERIE_NOTA_FISCAL = :serieNF
                                          and FMI.CONTADOR = :contador
                                          and FMI.TIPO_TRANSACAO = :transacao ";

                    break;
                // Service lines: reads FAT_MOVIMENTO_SERVICO under the alias FMD, joined to the
                // header. This text has no WHERE clause; it is appended after the switch with the
                // FMD prefix.
                case 'S':
                    // IcmsFreteSeguro comes entirely from the header FMC as the sum of five ICMS
                    // amounts, each null treated as 0. For example, frete 5, seguro 3 and the
                    // other three null give 8. Every service row joined to the same header carries
                    // that same sum. Freight, IPI, insurance and most tax columns are literal 0,
                    // and this select returns no Custo column.
                    query = @"SELECT FMD.VAL_NOTA_TOTAL Venda,
                                              FMD.VAL_DESCONTO Desconto,
                                              FMD.VAL_ISSQN IssQN,
                                              FMD.VAL_COFINS Cofins,
                                              FMD.VAL_PIS Pis,
                                              FMD.VAL_CSLL Csll,
                                              FMD.VAL_PIS_SUBTRIBUTARIA PisST,
                                              FMD.VAL_COFINS_SUBTRIBUTARIA CofinsST,
                                              FMD.VAL_ICMS ValIcms,
                                              FMD.VAL_ISS_RETIDO IssQnRetido,
                                              0 Frete,  
                                              0 Ipi,
                                              0 Seguro,
                                              0 IcmsRetido,
                                              (coalesce(FMC.VAL_ICMS_FRETE, 0) + coalesce(FMC.VAL_ICMS_SEGURO, 0)
                                              + coalesce(FMC.VAL_ICMS_EMBALAGEM, 0) + coalesce(FMC.VAL_ICMS_ENC_FINANCEIRO, 0)
                                              + coalesce(FMC.VAL_ICM_FRETE_SEGURO, 0)) IcmsFreteSeguro,
                                              0 ValEmbalagem,
                                              FMD.VAL_DESCONTO_IRRF ValIrrf,
                                              0 ValEncargos,
                                              0 PlanoCapitalizacao,
                                              FMD.SERVICO Servico,
                                              FMD.SECAO_OFICINA SecaoOficina,
                                              FMD.VAL_INSS_RETIDO ValInssRetido,
                                              0 ValInssRetidoEmpresa,
                                              0 ValMajoracaoCofins,
                                              0 ValorIcmsRetARessarcir,
                                              0 ValorIcmsRetARecolher,
                                              0 ValIcmsRetidoPF,
                                              0 ValPisFPF,
                                              0 ValCofinsFPF,
                                              0 ValDespAduaneira,
                                              0 ImpostoImportacao,
                                              0 PisOutros,
                                              0 CofinsOutros,
                                              0 ValIcmsPartilUFRem,
                                              0 VaLicmsPartilUFDest,
                                              0 ValIcmsCombPobreza,
                                              0 DiferencaIcmsReduzido,
                                              0 ValSomaMei,
                                              0 ValCreditoIcmsSimplesNac,
                                              0 ValFcpST,
                                              0 ValIcmsAntecipado,
                                              0 ValFretePF,
                                              0 ValIcmsFretePF,
                                              0 ValDifalFCP,
                                              0 ValFcpStARecolher,
                                              0 FunRural
                                         from FAT_MOVIMENTO_SERVICO FMD
                                        inner join FAT_MOVIMENTO_CAPA FMC on
                                                   (FMC.EMPRESA = FMD.EMPRESA
                                               and FMC.REVENDA = FMD.REVENDA
                                               and FMC.NUMERO_NOTA_FISCAL = FMD.NUMERO_NOTA_FISCAL
                                               and FMC.SERIE_NOTA_FISCAL = FMD.SERIE_NOTA_FISCAL
                                               and FMC.CONTADOR = FMD.CONTADOR
                                               and FMC.TIPO_TRANSACAO = FMD.TIPO_TRANSACAO) ";

                    break;
                // Vehicle lines: reads FAT_MOVIMENTO_VEICULO under the alias FMV, joined to the
                // header. Its WHERE clause is appended after the switch with the FMV prefix.
                case 'V':
                    // Desconto adds the exempted ICMS (ICMS_DESONERADO) only when the header flag
                    // ICMSDESONERADO_DESCONTADONOTA is 'S'; a null flag is read as 'N'.
                    // VAL_DESCONTO 100 with the flag 'S' and ICMS_DESONERADO 18 gives 118,
                    // otherwise 100. IcmsFreteSeguro uses the line's own VAL_ICMS_FRETE_SEGURO
                    // when it is above zero. When that value is 0 or null the test fails and the
                    // five header ICMS amounts are summed instead. The freight PF values are read
                    // from the header, not the line. The "other COFINS" column is aliased
                    // CofinsOutrosSL here.
                    query = @" SELECT FMV.VAL_TOTAL Venda,
                                               FMV.VAL_DESCONTO + case when coalesce(FMC.ICMSDESONERADO_DESCONTADONOTA, 'N') = 'S' then coalesce(FMV.ICMS_DESONERADO, 0) else 0 end Desconto,
                                               FMV.VAL_CUSTO Custo,
                                               FMV.VAL_ICMS_RETIDO IcmsRetido,
                                               FMV.VALOR_ICMS_AUX_OUTROS ValorIcmsAuxOutros,
                                               FMV.VAL_IPI Ipi,
                                               FMV.VAL_PIS Pis,
                                               FMV.VAL_COFINS Cofins,
                                               FMV.VAL_FRETE Frete,
                                               FMV.VAL_SEGURO Seguro,
                                               FMV.VAL_PIS_SUBTRIBUTARIA PisST,
                                               FMV.PLANO_CAPITALIZACAO PlanoCapitalizacao,
                                               FMV.VAL_COFINS_SUBTRIBUTARIA CofinsST,
                                               0 IssQnRetido,
                                               FMV.VAL_CSLL Csll,
                                               FMV.VAL_MAJORACAO_COFINS ValMajoracaoCofins,
                                               case when FMV.VAL_ICMS_FRETE_SEGURO > 0 
                                                    then FMV.VAL_ICMS_FRETE_SEGURO   
                                                    else (coalesce(FMC.VAL_ICMS_FRETE, 0) +
                                                          coalesce(FMC.VAL_ICMS_SEGURO, 0) +
                                                          coalesce(FMC.VAL_ICMS_EMBALAGEM, 0) +
                                                          coalesce(FMC.VAL_ICMS_ENC_FINANCEIRO, 0) +
                                                          coalesce(FMC.VAL_ICM_FRETE_SEGURO, 0))
                                               end IcmsFreteSeguro,
                                               FMV.VAL_BONIFICACAO_VEICULO Bonificacao,
                                               0 ValEmbalagem, 
                                               FMV.VAL_DESCONTO_IRRF ValIrrf,
                                               FMV.VAL_ENCARGOS_FINANCEIROS ValEncargos,
                                               FMV.VEICULO Veiculo,
                                               0 ValInssRetido,
                                               0 ValInssRetidoEmpresa,
                                               0 ValorIcmsRetARessarcir,
                                               0 ValorIcmsRetARecolher,
                                               0 ValIcmsRetidoPF,
                                               0 ValPisFPF,
                                               FMV.VAL_DESP_ADUANEIRA ValDespAduaneira,
                                               FMV.IMPOSTO_IMPORTACAO ImpostoImportacao,
                                               0 PisOutros,
                                               0 CofinsOutrosSL,
                                               FMV.VAL_ICMS_PARTIL_UF_REM ValIcmsPartilUFRem,
                                               FMV.VAL_ICMS_PARTIL_UF_DEST ValIcmsPartilUFDest,
                                               FMV.VAL_ICMS_COMB_POBREZA ValIcmsCombPobreza,
                                               0 DiferencaIcmsReduzido,
                                               0 ValSomaMei,
                                               0 ValCreditoIcmsSimplesNac,
                                               FMV.VAL_FCP_ST ValFcpST,
                                               0 ValIcmsAntecipado,
                                               FMC.VAL_FRETE_PF ValFretePF,
                                               FMC.VAL_ICMS_FRETE_PF ValIcmsFretePF,
                                               0 ValDifalFCP,
                                               0 ValFCPStARecolher,
                                               0 FunRural
                                          from FAT_MOVIMENTO_VEICULO FMV
                                               inner join FAT_MOVIMENTO_CAPA FMC on
                                                          (FMC.EMPRESA = FMV.EMPRESA
                                                      and FMC.REVENDA = FMV.REVENDA
                                                      and FMC.NUMERO_NOTA_FISCAL = FMV.NUMERO_NOTA_FISCAL
                                                      and FMC.SERIE_NOTA_FISCAL = FMV.SERIE_NOTA_FISCAL
                                                      and FMC.CONTADOR = FMV.CONTADOR
                                                      and FMC.TIPO_TRANSACAO = FMV.TIPO_TRANSACAO) ";

                    break;
                // Free-description lines: reads FAT_MOVIMENTO_DESC_LIVRE under the same alias FMD
                // used for services. That shared alias is what lets one appended WHERE clause
                // serve both kinds.
                case 'L':
                    // NotaDespesa repeats VAL_TOTAL_NOTA_ITEM, the same column used for Venda.
                    // FunRural sums the three rural contribution columns with nulls as 0, so INSS
                    // 10, RAT null and SENAR 2 give 12. ValSomaMei and the freight PF values come
                    // from the header FMC, so each line of the note repeats them. IcmsFreteSeguro
                    // is the same five-part header sum used for services. This select also returns
                    // descriptive columns (TipoItem, Categoria, Descricao, Tipo) that the other
                    // kinds do not.
                    query = @"SELECT FMD.VAL_TOTAL_NOTA_ITEM Venda,
                                              FMD.VAL_DESCONTO Desconto,
                                              FMD.VAL_EMBALAGEM Embalagem,
                                              FMD.VAL_IPI Ipi,
                                              FMD.VAL_ICMS Icms,
                                              FMD.VAL_ICMS_RETIDO IcmsRetido,
                                              FMD.VALOR_ICMS_AUX_OUTROS ValorIcmsAuxOutros,
                                              FMD.VAL_PIS Pis,
                                              FMD.VAL_COFINS Cofins,
                                              FMD.VAL_CSLL Csll,
                                              FMD.VAL_PIS_SUBTRIBUTARIA PisST,
                                              FMD.VAL_COFINS_SUBTRIBUTARIA CofinsST,
                                              FMD.VAL_FRETE Frete,
                                              FMD.VAL_SEGURO Seguro,
                                              FMD.VAL_ISS_RETIDO IssQnRetido,
                                              FMD.VAL_TOTAL_NOTA_ITEM NotaDespesa,
                                              (coalesce(FMC.VAL_ICMS_FRETE, 0) + coalesce(FMC.VAL_ICMS_SEGURO, 0)
                                              + coalesce(FMC.VAL_ICMS_EMBALAGEM, 0) + coalesce(FMC.VAL_ICMS_ENC_FINANCEIRO, 0)
                                              + coalesce(FMC.VAL_ICM_FRETE_SEGURO, 0)) IcmsFreteSeguro,
                                              FMD.VAL_EMBALAGEM ValEmbalagem,
                                              FMD.VAL_ENCARGOS_FINANCEIROS ValEncargos,
                                              0 PlanoCapitalizacao,
                                              FMD.VAL_DESCONTO_IRRF ValIrrf,
                                              FMD.VAL_ISSQN IssQN,
                                              FMD.TIPO_ITEM TipoItem,
                                              FMD.CATEGORIA Categoria,
                                              FMD.DESCRICAO Descricao,
                                              FMD.VAL_INSS_RETIDO ValInssRetido,
                                              FMD.VAL_INSS_RETIDO_EMPRESA ValInssRetidoEmpresa,
                                              FMD.SECAO_OFICINA SecaoOficina,
                                              0 ValMajoracaoCofins,
                                              0 ValorIcmsRetARessarcir,
                                              FMD.VAL_FCP_ST ValFcpST,
                                              0 ValIcmsAntecipado,
                                              coalesce(FMD.VALOR_ICMSRET_ARECOLHER, 0 ) ValorIcmsRetARecolher,
                                              0 ValIcmsRetidoPF,
                                              0 ValPisFPF,
                                              0 ValCofinsFPF,
                                              FMD.TIPO Tipo,
                                              0 ValDespAduaneira,
                                              0 ImpostoImportacao,
                                              0 PisOutros,
                                              0 CofinsOutros,
                                              FMD.VAL_ICMS_PARTIL_UF_REM ValIcmsPartilUFRem,
                                              FMD.VAL_ICMS_PARTIL_UF_DEST ValIcmsPartilUFDest,
                                              FMD.VAL_ICMS_COMB_POBREZA ValIcmsCombPobreza,
                                              FMD.DIFERENCA_ICMS_REDUZIDO DiferencaIcmsReduzido,
                                              FMC.VAL_SOMA_MEI ValSomaMei,
                                              0 ValCreditoIcmsSimplesNac,
                                              FMC.VAL_FRETE_PF ValFretePF,
                                              FMC.VAL_ICMS_FRETE_PF ValIcmsFretePF,
                                              FMD.VAL_DIFAL_FCP ValDifalFCP,
                                              (coalesce(FMD.VAL_INSS_FUNRURAL, 0) +
                                               coalesce(FMD.VAL_RAT_FUNRURAL, 0) +
                                               coalesce(FMD.VAL_SENAR_FUNRURAL, 0)) FunRural
                                         from FAT_MOVIMENTO_DESC_LIVRE FMD
                                              inner join FAT_MOVIMENTO_CAPA FMC on
                                                         (FMC.EMPRESA = FMD.EMPRESA
                                                     and FMC.REVENDA = FMD.REVENDA
                                                     and FMC.NUMERO_NOTA_FISCAL = FMD.NUMERO_NOTA_FISCAL
                                                     and FMC.SERIE_NOTA_FISCAL = FMD.SERIE_NOTA_FISCAL
                                                     and FMC.CONTADOR = FMD.CONTADOR
                                                     and FMC.TIPO_TRANSACAO = FMD.TIPO_TRANSACAO) ";

                    break;
                // Kind 'O' reads service-order lines instead of fiscal-note lines. It takes
                // OFI_SERVICO_OS and links OFI_MECANICO and OFI_TIPO_SERVICO through equality
                // conditions in the WHERE clause rather than JOIN syntax.
                case 'O':
                    // Venda is quantity times unit value, so quantity 2 at 150 gives 300. Apart
                    // from Desconto, every tax and freight amount is a literal 0. SecaoOficina is
                    // taken from the mechanic row, not from the service row. Only service types
                    // whose TIPO_SERVICO_OS is 'I' are kept. Rows are matched by company, branch
                    // and NRO_OS = :nroNF, so series, counter and transaction play no part. Unlike
                    // the other selects, this one has no FunRural column.
                    query = @" select (SER.QUANTIDADE * SER.VAL_SERVICO) Venda,
                                 SER.VAL_DESCONTO Desconto,
                                 0 IssQN,
                                 0 Cofins,
                                 0 Pis,
                                 0 Csll,
                                 0 PisST,
                                 0 CofinsST,
                                 0 Icms,
                                 0 IssQnRetido,
                                 0 Frete,
                                 0 Ipi,
                                 0 Seguro,
                                 0 IcmsRetido,
                                 0 IcmsFreteSeguro,
                                 0 ValEmbalagem,
                                 0 ValIrrf,
                                 0 ValEncargos,
                                 0 PlanoCapitalizacao,
                                 SER.SERVICO Servico,
                                 MEC.SECAO_OFICINA SecaoOficina,
                                 0 ValMajoracaoCofins,
                                 0 ValInssRetido,
                                 0 ValInssRetidoEmpresa,
                                 0 ValorIcmsRetARessarcir,
                                 0 ValorIcmsRetARecolher,
                                 0 ValIcmsRetidoPF,
                                 0 ValPisFPF,
                                 0 ValCofinsFPF,
                                 0 ValDespAduaneira,
                                 0 ImpostoImportacao,
                                 0 PisOutros,
                                 0 CofinsOutros,
                                 0 ValIcmsPartilUFRem,
                                 0 ValIcmsPartilUFDest,
                                 0 ValIcmsCombPobreza,
                                 0 DiferencaIcmsReduzido,
                                 0 ValSomaMei,
                                 0 ValCreditoIcmsSimplesNac,
                                 0 ValFcpST,
                                 0 ValIcmsAntecipado,
                                 0 ValFretePF,
                                 0 ValIcmsFretePF,
                                 0 ValFcpStARecolher
                            from OFI_SERVICO_OS SER,
                                 OFI_MECANICO MEC,
                                 OFI_TIPO_SERVICO TIP
                           where SER.EMPRESA = MEC.EMPRESA
                             and SER.REVENDA = MEC.REVENDA
                             and SER.MECANICO = MEC.MECANICO
                             and SER.EMPRESA = TIP.EMPRESA
                             and SER.REVENDA = TIP.REVENDA
                             and SER.TIPO_SERVICO = TIP.TIPO_SERVICO
                             and SER.EMPRESA = :codEmpresa
                             and SER.REVENDA = :codRevenda
                             and SER.NRO_OS = :nroNF
                             and TIP.TIPO_SERVICO_OS = 'I' ";
                    break;
            }

            // Only these two kinds get this clause, because their selects end right after the join
            // and both name the line table FMD. The prefix is needed because FMC has columns of
            // the same names, so an unqualified EMPRESA or CONTADOR would be ambiguous once the
            // tables are joined.
            if (item == 'L' || item == 'S') // MOVTO SERVICO E DESC LIVRE
            {
                // The six conditions match the line table's keys to the six arguments. The header
                // row then follows through the join, which repeats the same six equalities.
                query += @" where FMD.EMPRESA = :codEmpresa
                                 and FMD.REVENDA = :codRevenda
                                 and FMD.NUMERO_NOTA_FISCAL = :nroNF
                                 and FMD.SERIE_NOTA_FISCAL = :serieNF
                                 and FMD.CONTADOR = :contador
                                 and FMD.TIPO_TRANSACAO = :transacao";
            }
            else if (item == 'V')
            {
                // Applies the same six-key filter to vehicles, qualified with FMV for the same
                // reason: FMC carries identically named key columns.
                query += @" where FMV.EMPRESA = :codEmpresa
                                 and FMV.REVENDA = :codRevenda
                                 and FMV.NUMERO_NOTA_FISCAL = :nroNF
                                 and FMV.SERIE_NOTA_FISCAL = :serieNF
                                 and FMV.CONTADOR = :contador
                                 and FMV.TIPO_TRANSACAO = :transacao";
            }
            else if (item != 'P' && item != 'O')
            {
                // Reached only when item is none of P, S, V, L or O. In that case no case assigned
                // any text, so query holds just this unqualified filter. P and O are kept out of
                // this step because their selects already end in a WHERE clause, and a second
                // WHERE would not parse.
                query += @" where EMPRESA = :codEmpresa
                                 and REVENDA = :codRevenda
                                 and NUMERO_NOTA_FISCAL = :nroNF
                                 and SERIE_NOTA_FISCAL = :serieNF
                                 and CONTADOR = :contador
                                 and TIPO_TRANSACAO = :transacao";
            }

            // Runs the query with an anonymous object whose property names match the :name
            // placeholders in the text. The whole object is passed for every kind, including 'O',
            // whose text uses only three of the six values.
            dataSetServico = DbContext.ObterLista<ServicoDataSet>(query, new
            {
                codEmpresa,
                codRevenda,
                nroNF,
                serieNF,
                contador,
                transacao
            });

            // True means at least one line was found. A result with no rows gives false, while
            // dataSetServico still holds the collection the query returned.
            return dataSetServico.Count > 0;
        }
    }
}
