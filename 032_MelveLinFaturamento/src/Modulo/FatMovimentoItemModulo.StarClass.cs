/*
 * Reads the item and service lines of one invoice, always selected by the same six-part key of
 * company, dealership, invoice number, series, transaction type and counter, and returns them as
 * StarClass export rows, RENNOTIA repurchase lines, simplified item rows or a line count. Every
 * method writes its SQL as text and passes it, with a parameter object, to the inherited
 * DbContext, which returns typed rows or a scalar. The StarClass query is assembled in a
 * StringBuilder and takes either a counter-sale form or a workshop form. The workshop form joins
 * part lines and service lines with UNION ALL. The methods share no state beyond DbContext, so
 * they can be called in any order.
 */
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using System.Collections.Generic;
using System.Text;

namespace MelveLin.Faturamento.Modulo
{
    public partial class FatMovimentoItemModulo : BaseModulo
    {
        /// <summary>
        /// Returns the classified rows of the invoice identified by parametros. itemStarClass is
        /// read only for TipoOs. Every bind placeholder (:Departamento, :Empresa, :Revenda,
        /// :NumeroNotaFiscal, :SerieNotaFiscal, :TipoTransacao, :Contador) is filled from
        /// parametros, so it must carry all of them. The category settings, however, are pasted
        /// into the SQL text instead of being bound, so the statement text differs with each
        /// configuration.
        /// </summary>
        public List<NfStarClassVendaPecasModel> ObterListaNfStarClassVendaPecas(StarClassGeracaoModel parametros, FatMovimentoCapaStarClassVendaPecas itemStarClass)
        {
            // Local helper called once for each of the eight category settings in whichever form
            // is built. Its result is placed between IN( and ) inside a CASE branch.
            string InCategoria(string categoria)
            {
                if (string.IsNullOrEmpty(categoria))
                {
                    // A null or empty setting becomes -1, so the generated IN() always has one
                    // element and the statement stays valid SQL.
                    return "-1";
                }

                // Non-empty settings go through CNPUtils.SQLHigenizaInParametroInt with the name
                // "CategoriaPecasUtilizadas", and whatever it returns is inserted into the
                // statement as it stands.
                return CNPUtils.SQLHigenizaInParametroInt(categoria, "CategoriaPecasUtilizadas");
            }

            //0001147: StarClass - Vendas de Peças Balcão e Telemarketing: Classificar os códigos das peças (RENNOTIA)
            //A) Monta cabecalho do registro
            string identificacao = "BALCAO";
            // Quoted into the counter query. A department whose IDENTIFICACAO is 'T' labels the
            // row telemarketingClient; any other value, including null, labels it identificacao.
            // Editing these strings changes the exported Identificacao values directly.
            string telemarketingClient = "TELEPE";
            // srvPeca, outroSrv and outrosTipoServico become CodigoPeca of workshop service rows.
            // A section IDENTIFICACAO of M, R or G gives srvPeca, F or P gives outroSrv, and
            // anything else, including null, gives outrosTipoServico.
            string srvPeca = "MOO";
            string outroSrv = "MOF";
            string outrosTipoServico = "OUTROS";
            //Distinguir as informações de Balcão/Telemercado das informações da OS
            //===============================================================================
            //I) Monta registro de Balcão ou Telemercado
            //===============================================================================

            StringBuilder comando = new StringBuilder();

            // Only the exact string "0" selects the counter form. Any other value, null included,
            // takes the workshop form. For example, "0" yields aggregated part rows only, while
            // "1" yields part rows followed by service rows.
            if (itemStarClass.TipoOs == "0")
            {
                // Groups the invoice lines so each combination of grouped columns yields one row
                // with summed values. For example, two lines of one part with quantities 2 and 3,
                // totals 100 and 150 and discounts 10 and 0 give Quantidade 5 and ValLiquido
                // (100+150)-(10+0) = 240. The CASE tests the lists in order and the first match
                // wins: a category present in both the GenuinaCo and Pneus lists becomes '1', and
                // one found in no list becomes '8'. FNV.VENDEDOR is grouped, so each 'N' salesman
                // on the invoice gives the part its own row, and lines with no such salesman drop
                // out.
                comando.Append(" select DISTINCT IE.CATEGORIA as Categoria, ")
                    .Append("                 IE.DES_ITEM_ESTOQUE as DescricaoPeca, ")
                    .Append("        case GD.IDENTIFICACAO ")
                    .Append($"         when 'T' then '{telemarketingClient}' ")
                    .Append($"         else '{identificacao}' end as Identificacao, ")
                    .Append("        case ")
                    .Append($"         when IE.CATEGORIA in({InCategoria(parametros.CategoriaPecasUtilizadasGenuinaCo)}) then '1' ")
                    .Append($"         when IE.CATEGORIA in({InCategoria(parametros.CategoriaPecasUtilizadasGenuinaVans)}) then '2' ")
                    .Append($"         when IE.CATEGORIA in({InCategoria(parametros.CategoriaPecasUtilizadasAlliance)}) then '3' ")
                    .Append($"         when IE.CATEGORIA in({InCategoria(parametros.CategoriaPecasUtilizadasLubrificantes)}) then '4' ")
                    .Append($"         when IE.CATEGORIA in({InCategoria(parametros.CategoriaPecasUtilizadasOutrasFontesCo)}) then '5' ")
                    .Append($"         when IE.CATEGORIA in({InCategoria(parametros.CategoriaPecasUtilizadasOutrasFontesVans)}) then '6' ")
                    .Append($"         when IE.CATEGORIA in({InCategoria(parametros.CategoriaPecasUtilizadasPneus)}) then '7' ")
                    .Append($"         when IE.CATEGORIA in({InCategoria(parametros.CategoriaPecasUtilizadasOutros)}) then '8' ")
                    .Append("        else '8' ")
                    .Append("        end as ClassificacaoPeca, ")
                    .Append("        cast ( IE.ITEM_EDICAO as varchar(30)) CodigoPeca, ")
                    .Append("        cast ( IE.SIST_CODIFICACAO_MB as varchar(1)) CodificacaoMb, ")
                    .Append("        cast( sum(FMI.QUANTIDADE) as numeric(17,4)) as Quantidade, ")
                    .Append("        cast( (sum(FMI.VAL_TOTAL_REAL_ITEM) - sum(FMI.VAL_DESCONTO)) as numeric(17,4)) as ValLiquido, ")
                    .Append("        FTT.TIPO Tipo,                                       ")
                    .Append("        FTT.SUBTIPO_TRANSACAO SubtipoTransacao,         ")
                    .Append("        FMI.ITEM_ESTOQUE Codigo,                        ")
                    .Append("        FNV.VENDEDOR Vendedor                           ")
                    .Append("  from FAT_MOVIMENTO_ITEM FMI                           ")
                    .Append(" inner join GER_DEPARTAMENTO GD on (GD.EMPRESA      = FMI.EMPRESA ")
                    .Append("                                and GD.REVENDA      = FMI.REVENDA ")
                    .Append("                               and GD.DEPARTAMENTO = :Departamento )")
                    .Append(" inner join PEC_ITEM_ESTOQUE IE on (IE.EMPRESA      = FMI.EMPRESA ")
                    .Append("                                and IE.ITEM_ESTOQUE = FMI.ITEM_ESTOQUE) ")
                    .Append(" inner join FAT_MOVIMENTO_CAPA FMC on (FMC.EMPRESA = FMI.EMPRESA ")
                    .Append("                                   and FMC.REVENDA = FMI.REVENDA ")
                    .Append("                                   and FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL ")
                    .Append("                                   and FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL ")
                    .Append("                                   and FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO ")
                    .Append("                                   and FMC.CONTADOR  = FMI.CONTADOR) ")
                    .Append(" inner join OFI_ATENDIMENTO OA on (FMC.EMPRESA = OA.EMPRESA ")
                    .Append("                                and FMC.REVENDA = OA.REVENDA ")
                    .Append("                                and FMC.CONTATO = OA.CONTATO) ")
                    .Append(" left join OFI_FICHA_SEGUIMENTO OFS on (OA.CHASSI = OFS.CHASSI) ")
                    .Append(" inner join FAT_TIPO_TRANSACAO FTT on (FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO) ")
                    .Append(" inner join FAT_NOTAS_VENDEDOR FNV on (FNV.EMPRESA = FMC.EMPRESA                       ")
                    .Append("                                   and FNV.REVENDA = FMC.REVENDA                       ")
                    .Append("                                   and FNV.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL ")
                    .Append("                                   and FNV.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL   ")
                    .Append("                                   and FNV.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO         ")
                    .Append("                                   and FNV.CONTADOR = FMC.CONTADOR                     ")
                    .Append("                                   and FNV.TIPO_VENDEDOR = 'N')                      ")
                    .Append(" where FMI.EMPRESA            = :Empresa")
                    .Append("   and FMI.REVENDA            = :Revenda")
                    .Append("   and FMI.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal")
                    .Append("   and FMI.SERIE_NOTA_FISCAL  = :SerieNotaFiscal")
                    .Append("   and FMI.TIPO_TRANSACAO     = :TipoTransacao")
                    .Append("   and FMI.CONTADOR           = :Contador")
                    .Append("   group by FMC.STATUS,            ")
                    .Append("            IE.CATEGORIA,          ")
                    .Append("            IE.DES_ITEM_ESTOQUE,   ")
                    .Append("            GD.IDENTIFICACAO,      ")
                    .Append("            IE.ITEM_EDICAO,        ")
                    .Append("            IE.ITEM_ESTOQUE_PUB,   ")
                    .Append("            IE.SIST_CODIFICACAO_MB,")
                    .Append("            FTT.TIPO,              ")
                    .Append("            FTT.SUBTIPO_TRANSACAO, ")
                    .Append("            FMI.ITEM_ESTOQUE,      ")
                    .Append("            FNV.VENDEDOR"); ;
            }
            else
            {
                // The workshop branch does not aggregate: each invoice line yields its own row,
                // and the salesman comes from a MIN subquery, so an invoice with several 'N'
                // salesmen still gives one value per row and never multiplies the rows.
                // OFI_FICHA_SEGUIMENTO is an inner join here, so lines whose chassis has no
                // follow-up record are dropped, unlike the left join on the counter path.
                // OFI_PECA_OS is read once per part and service type, and GER_DEPARTAMENTO once per
                // company and department, so a part launched twice on the order or a department
                // kept in several dealerships does not multiply the invoice lines of that part.
                comando.Append("   select OPO.ITEM_ESTOQUE Codigo, ")
                     .Append("         IE.CATEGORIA as Categoria, ")
                     .Append("         IE.DES_ITEM_ESTOQUE as DescricaoPeca,  ")
                     .Append("         OPO.TIPO_SERVICO Identificacao, ")
                     .Append("         cast ( IE.ITEM_EDICAO as varchar(30)) CodigoPeca, ")
                     .Append("         cast ( IE.SIST_CODIFICACAO_MB as varchar(1)) CodificacaoMb, ")
                     .Append("         cast( FMI.QUANTIDADE as numeric(17,4)) as Quantidade, ")
                     .Append("         case ")
                     .Append($"           when IE.CATEGORIA in({InCategoria(parametros.CategoriaPecasUtilizadasGenuinaCo)}) then '1' ")
                     .Append($"           when IE.CATEGORIA in({InCategoria(parametros.CategoriaPecasUtilizadasGenuinaVans)}) then '2' ")
                     .Append($"           when IE.CATEGORIA in({InCategoria(parametros.CategoriaPecasUtilizadasAlliance)}) then '3' ")
                     .Append($"           when IE.CATEGORIA in({InCategoria(parametros.CategoriaPecasUtilizadasLubrificantes)}) then '4' ")
                     .Append($"           when IE.CATEGORIA in({InCategoria(parametros.CategoriaPecasUtilizadasOutrasFontesCo)}) then '5' ")
                     .Append($"           when IE.CATEGORIA in({InCategoria(parametros.CategoriaPecasUtilizadasOutrasFontesVans)}) then '6' ")
                     .Append($"           when IE.CATEGORIA in({InCategoria(parametros.CategoriaPecasUtilizadasPneus)}) then '7' ")
                     .Append($"           when IE.CATEGORIA in({InCategoria(parametros.CategoriaPecasUtilizadasOutros)}) then '8' ")
                     .Append("         else '8' ")
                     .Append("         end as ClassificacaoPeca, ")
                     .Append("         cast( (FMI.VAL_TOTAL_REAL_ITEM - FMI.VAL_DESCONTO) as numeric(17,4)) as ValLiquido, ")
                     .Append("         OFS.CHASSI, OFS.MODELO, OFS.ANO_MODELO, OFS.PLACA, ")
                     .Append("         FTT.TIPO Tipo, FTT.SUBTIPO_TRANSACAO SubtipoTransacao, ")
                     .Append("         (select min (FNV.VENDEDOR) from FAT_NOTAS_VENDEDOR FNV ")
                     .Append("                                    where FNV.TIPO_VENDEDOR = 'N' ")
                     .Append("                                    and FNV.EMPRESA = FMC.EMPRESA ")
                     .Append("                                    and FNV.REVENDA = FMC.REVENDA ")
                     .Append("                                    and FNV.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL ")
                     .Append("                                    and FNV.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL ")
                     .Append("                                    and FNV.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO ")
                     .Append("                                    and FNV.CONTADOR  = FMC.CONTADOR) as Vendedor ")
                     .Append("   from FAT_MOVIMENTO_ITEM FMI ")
                     .Append("   inner join (select distinct EMPRESA, DEPARTAMENTO from GER_DEPARTAMENTO) GD on (GD.EMPRESA = FMI.EMPRESA ")
                     .Append("                                 and GD.DEPARTAMENTO = :Departamento )")
                     .Append("   inner join PEC_ITEM_ESTOQUE IE on (IE.EMPRESA     = FMI.EMPRESA ")
                     .Append("                                 and IE.ITEM_ESTOQUE = FMI.ITEM_ESTOQUE) ")
                     .Append("   inner join (select EMPRESA, REVENDA, NUMERO_NOTA_FISCAL, SERIE_NOTA_FISCAL, TIPO_TRANSACAO, CONTADOR, CONTATO from FAT_MOVIMENTO_CAPA) ")
                     .Append("   FMC on (FMI.EMPRESA = FMC.EMPRESA ")
                     .Append("   and FMI.REVENDA = FMC.REVENDA ")
                     .Append("   and FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL ")
                     .Append("   and FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL ")
                     .Append("   and FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO ")
                     .Append("   and FMI.CONTADOR = FMC.CONTADOR) ")
                     .Append("   inner join OFI_ATENDIMENTO OA on (FMC.EMPRESA = OA.EMPRESA ")
                     .Append("                                 and FMC.REVENDA = OA.REVENDA ")
                     .Append("                                 and FMC.CONTATO = OA.CONTATO) ")
                     .Append("   inner join OFI_FICHA_SEGUIMENTO OFS on (OA.CHASSI = OFS.CHASSI) ")
                     .Append("   inner join FAT_TIPO_TRANSACAO FTT on (FMC.TIPO_TRANSACAO = FTT.TIPO_TRANSACAO) ")
                     .Append("   inner join OFI_ORDEM_SERVICO OOS on (FMC.EMPRESA = OOS.EMPRESA ")
                     .Append("                                    and FMC.REVENDA = OOS.REVENDA ")
                     .Append("                                    and FMC.CONTATO = OOS.CONTATO) ")
                     .Append("   inner join (select distinct EMPRESA, REVENDA, CONTATO, ITEM_ESTOQUE, TIPO_SERVICO from OFI_PECA_OS) ")
                     .Append("   OPO on (FMC.EMPRESA      = OPO.EMPRESA ")
                     .Append("                              and FMC.REVENDA      = OPO.REVENDA ")
                     .Append("                              and FMC.CONTATO      = OPO.CONTATO ")
                     .Append("                              and FMI.EMPRESA      = OPO.EMPRESA ")
                     .Append("                              and FMI.ITEM_ESTOQUE = OPO.ITEM_ESTOQUE) ")
                     .Append("   where FMI.EMPRESA            = :Empresa ")
                     .Append("      and FMI.REVENDA            = :Revenda ")
                     .Append("      and FMI.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal ")
                     .Append("      and FMI.SERIE_NOTA_FISCAL  = :SerieNotaFiscal ")
                     .Append("      and FMI.TIPO_TRANSACAO     = :TipoTransacao ")
                     .Append("      and FMI.CONTADOR           = :Contador ");
                //0001241: Alterar o envio da Star Class para enviar somente as vendas de Modelos VW e Seatr ou MODELOS RENAULT. 
                //Adicionar o filtro dos Modelos selecionados conforme parâmetro RelacaoModelosVwStarClass "Peças e serviços" 
                //Ou parâmetro RelacaoModelosRenaultStarClass "Peças e serviços" faturados na OS
                if (!string.IsNullOrEmpty(parametros.ModelosVeiculos))
                {
                    // Narrows the workshop part rows to the OFS.MODELO values in ModelosVeiculos.
                    // It is skipped when that setting is null or empty, and then every model is
                    // sent. Each half of a UNION ALL has its own WHERE, so this covers only the
                    // part rows and is appended again after the service rows. Part rows stay one
                    // per invoice line, with ValLiquido = VAL_TOTAL_REAL_ITEM - VAL_DESCONTO (for
                    // example 200 - 20 = 180), and use the same first-match category CASE as the
                    // counter form.
                    comando.Append($" and {CNPUtils.AjustaInSelect("OFS.MODELO", parametros.ModelosVeiculos, "in", 900, true)}");
                }
                //===============================================================================
                //II)Monta registro de Mão obra da OS (srvPeca) ou outro tipo de serviço (outroSrv)
                //===============================================================================
                comando.Append("union all ")
                    .Append("select distinct OSO.SERVICO Codigo, ")
                    .Append("       -1 as Categoria, ")
                    .Append("       '' as DescricaoPeca, ")
                    .Append("       OSO.TIPO_SERVICO Identificacao, ")
                    .Append("       case OS.IDENTIFICACAO ")
                    .Append($"        when 'M' then '{srvPeca}'  ")
                    .Append($"        when 'F' then '{outroSrv}' ")
                    .Append($"        when 'P' then '{outroSrv}' ")
                    .Append($"        when 'R' then '{srvPeca}'  ")
                    .Append($"        when 'G' then '{srvPeca}'  ")
                    .Append($"        else '{outrosTipoServico}' ")
                    .Append("       end as CodigoPeca, ")
                    .Append("       '' as  CodificacaoMb, ")
                    .Append("       cast( FMS.QUANTIDADE as numeric(17,4)) as Quantidade, ")
                    .Append("        '8' as ClassificacaoPeca, ") //ClassificacaoPeca - 8 = Outros
                    .Append("       cast( (FMS.VAL_REAL_TOTAL - FMS.VAL_DESCONTO) as numeric(17,4)) as ValLiquido, ")
                    .Append("       OFS.CHASSI, OFS.MODELO, OFS.ANO_MODELO, OFS.PLACA, ")
                    .Append("       FTT.TIPO Tipo, FTT.SUBTIPO_TRANSACAO SubtipoTransacao, ")
                    .Append("       (select min (FNV.VENDEDOR) from FAT_NOTAS_VENDEDOR FNV ")
                    .Append("                                 where FNV.TIPO_VENDEDOR = 'N' ")
                    .Append("                                   and FNV.EMPRESA = FMC.EMPRESA  ")
                    .Append("                                   and FNV.REVENDA = FMC.REVENDA  ")
                    .Append("                                   and FNV.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL ")
                    .Append("                                   and FNV.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL ")
                    .Append("                                   and FNV.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO ")
                    .Append("                                   and FNV.CONTADOR  = FMC.CONTADOR) as Vendedor ")
                    .Append("  from FAT_MOVIMENTO_SERVICO FMS ")
                    .Append(" inner join OFI_SECAO OS on (OS.EMPRESA       = FMS.EMPRESA ")
                    .Append("                         and OS.REVENDA       = FMS.REVENDA ")
                    .Append("                         and OS.SECAO_OFICINA = FMS.SECAO_OFICINA) ")
                    .Append(" inner join GER_DEPARTAMENTO GD on (GD.EMPRESA         = FMS.EMPRESA ")
                    .Append("                                and GD.DEPARTAMENTO    = :Departamento) ")
                    .Append(" inner join (select EMPRESA, REVENDA, NUMERO_NOTA_FISCAL, SERIE_NOTA_FISCAL, TIPO_TRANSACAO, CONTADOR, CONTATO from FAT_MOVIMENTO_CAPA) ")
                    .Append(" FMC on (FMS.EMPRESA = FMC.EMPRESA ")
                    .Append(" and FMS.REVENDA = FMC.REVENDA ")
                    .Append(" and FMS.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL ")
                    .Append(" and FMS.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL ")
                    .Append(" and FMS.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO ")
                    .Append(" and FMS.CONTADOR = FMC.CONTADOR) ")
                    .Append(" inner join OFI_ATENDIMENTO OA on (FMC.EMPRESA = OA.EMPRESA ")
                    .Append("                                and FMC.REVENDA = OA.REVENDA ")
                    .Append("                                and FMC.CONTATO = OA.CONTATO) ")
                    .Append(" inner join OFI_FICHA_SEGUIMENTO OFS on (OA.CHASSI = OFS.CHASSI) ")
                    .Append(" inner join FAT_TIPO_TRANSACAO FTT on (FMC.TIPO_TRANSACAO = FTT.TIPO_TRANSACAO) ")
                    .Append(" inner join OFI_ORDEM_SERVICO OOS on (FMC.EMPRESA = OOS.EMPRESA ")
                    .Append("                                  and FMC.REVENDA = OOS.REVENDA ")
                    .Append("                                  and FMC.CONTATO = OOS.CONTATO) ")
                    .Append(" inner join OFI_SERVICO_OS OSO on (OOS.EMPRESA = OSO.EMPRESA ")
                    .Append("                               and OOS.REVENDA = OSO.REVENDA ")
                    .Append("                               and OOS.NRO_OS  = OSO.NRO_OS ")
                    .Append("                               and FMS.EMPRESA = OSO.EMPRESA ")
                    .Append("                               and FMS.SERVICO = OSO.SERVICO) ")
                    .Append(" where FMS.EMPRESA            = :Empresa ")
                    .Append("   and FMS.REVENDA            = :Revenda ")
                    .Append("   and FMS.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal ")
                    .Append("   and FMS.SERIE_NOTA_FISCAL  = :SerieNotaFiscal ")
                    .Append("   and FMS.TIPO_TRANSACAO     = :TipoTransacao ")
                    .Append("   and FMS.CONTADOR           = :Contador ");
                //0001241: Alterar o envio da Star Class para enviar somente as vendas de Modelos VW e Seatr ou MODELOS RENAULT. 
                //Adicionar o filtro dos Modelos selecionados conforme parâmetro RelacaoModelosVwStarClass "Peças e serviços" 
                //Ou parâmetro RelacaoModelosRenaultStarClass "Peças e serviços" faturados na OS
                if (!string.IsNullOrEmpty(parametros.ModelosVeiculos))
                {
                    // Repeats the model filter for the service rows. Those rows carry Categoria
                    // -1, an empty DescricaoPeca and CodificacaoMb, and ClassificacaoPeca '8'.
                    // Select distinct collapses service rows whose columns all match. UNION ALL
                    // pairs columns by position, so both SELECTs must keep the same count and
                    // order: Codigo, Categoria, DescricaoPeca, Identificacao, CodigoPeca,
                    // CodificacaoMb, Quantidade, ClassificacaoPeca, ValLiquido, the four OFS
                    // columns, Tipo, SubtipoTransacao, Vendedor. Adding or moving a column in one
                    // half means doing the same in the other.
                    comando.Append($" and {CNPUtils.AjustaInSelect("OFS.MODELO", parametros.ModelosVeiculos, "in", 900, true)}");
                }
            }
            // The same parametros object feeds the placeholders in both halves of the union, so
            // :Empresa and the other keys hold one value across the whole statement.
            return DbContext.ObterLista<NfStarClassVendaPecasModel>(comando.ToString(), parametros);
        }

        /// <summary>
        /// Counts the FAT_MOVIMENTO_ITEM lines of one invoice key. An invoice with three item lines
        /// returns 3, and a key with no lines returns 0, because COUNT(*) still yields a row.
        /// </summary>
        public int ObterQtdeItens(int empresa, int revenda, long numeroNotaFiscal, string serieNotaFiscal, string tipoTransacao, int contador)
        {
            var comando = @"Select COUNT(*) QTD_ITENS_NF
                          from FAT_MOVIMENTO_ITEM
                         where EMPRESA            = :empresa
                           and REVENDA            = :revenda
                           and NUMERO_NOTA_FISCAL = :numeroNotaFiscal
                           and SERIE_NOTA_FISCAL  = :serieNotaFiscal
                           and TIPO_TRANSACAO     = :tipoTransacao
                           and CONTADOR           = :contador";
            // The anonymous object's members are named exactly like the lower-case placeholders in
            // the statement, which is how each value reaches its place.
            int? retorno = DbContext.ObterScalar<int?>(comando, new
            {
                empresa,
                revenda,
                numeroNotaFiscal,
                serieNotaFiscal,
                tipoTransacao,
                contador
            });

            // Falls back to 0 whenever the scalar comes back without a value, so the caller always
            // receives a plain integer.
            if (!retorno.HasValue)
            {
                retorno = 0;
            }
            return retorno.Value;
        }

        /// <summary>
        /// Lists the invoice lines for RENNOTIA parts repurchase, in line order. The left join keeps
        /// lines whose stock item is missing, with null part data. VlrItem is the unit price, total
        /// divided by quantity; for example, 150.00 over 4 gives 37.50000. A line with zero
        /// quantity makes that division fail in the database.
        /// </summary>
        public List<ItemRecompraRennotia> ObterItensRecompraRENNOTIA(int empresa, int revenda, long numeroNotaFiscal, string serieNotaFiscal, string tipoTransacao, int contador)
        {
            // Distinct removes only lines whose selected columns are all equal, FMI.ORDEM
            // included. The inner join on FAT_CODFISCAL_OPERACAO leaves out any line whose CFOP
            // has no row in that table, even though the stock join is a left join.
            var comando = @"Select distinct
                               PIE.ALIQUOTA_IPI as Ipi,
                               PIE.POSICAO_FISCAL as Posicao,
                               PIE.ITEM_ESTOQUE_PUB as CodItem,
                               PIE.SIST_CODIFICACAO_MB as Sistema,
                               FMI.CODFISCAL_OPERACAO as Cfop,
                               FMI.QUANTIDADE as Quantidade,
                               FMI.ALIQUOTA_ICMS as AliquotaIcms,
                               FMI.BASE_ICMS as BaseIcms,
                               FMI.VAL_ICMS as ValIcms,
                               FMI.VAL_IPI as ValIpi,
                               CAST( (FMI.VAL_TOTAL_REAL_ITEM / FMI.QUANTIDADE) AS NUMERIC(12,5)) as VlrItem,
                               FMI.ORDEM as Ordem
                          from FAT_MOVIMENTO_ITEM FMI
                               inner join FAT_CODFISCAL_OPERACAO
                            on FMI.CODFISCAL_OPERACAO = FAT_CODFISCAL_OPERACAO.CODFISCAL_OPERACAO
                               left join PEC_ITEM_ESTOQUE PIE
                            on PIE.EMPRESA       = FMI.EMPRESA
                           and PIE.ITEM_ESTOQUE  = FMI.ITEM_ESTOQUE
                         where FMI.EMPRESA            = :empresa
                           and FMI.REVENDA            = :revenda
                           and FMI.NUMERO_NOTA_FISCAL = :numeroNotaFiscal
                           and FMI.SERIE_NOTA_FISCAL  = :serieNotaFiscal
                           and FMI.TIPO_TRANSACAO     = :tipoTransacao
                           and FMI.CONTADOR           = :contador
                         order by FMI.ORDEM";

            // The parameter members mirror the placeholder names, so renaming one side means
            // renaming the other.
            return DbContext.ObterLista<ItemRecompraRennotia>(comando, new
            {
                empresa,
                revenda,
                numeroNotaFiscal,
                serieNotaFiscal,
                tipoTransacao,
                contador
            });
        }

        /// <summary>
        /// Returns the item lines of one invoice in FMI.ORDEM order, with raw quantity and total
        /// and no derived values. The stock item adds unit, public code, coding system, edition and
        /// weight. The left join keeps lines with no matching PEC_ITEM_ESTOQUE row, and for those
        /// UnidadeMedida, PesoItem and the codes come back null, so callers must allow for nulls
        /// there.
        /// </summary>
        public List<DadosSimplificadoItemModel> ObterDadosSimplificadoItens(int empresa, int revenda, long numeroNotaFiscal, string serieNotaFiscal, string tipoTransacao, int contador)
        {
            // No distinct is applied here, unlike the RENNOTIA query, so repeated identical lines
            // each appear.
            var comando = @"Select PIE.UNIDADE_MEDIDA as UnidadeMedida,
                               PIE.ITEM_ESTOQUE_PUB as ItemEstoquePub,
                               PIE.SIST_CODIFICACAO_MB as SistemaCodificacaoMb,
                               PIE.ITEM_ESTOQUE as ItemEstoque,
                               PIE.ITEM_EDICAO as ItemEdicao,
                               PIE.PESO_ITEM as PesoItem,
                               FMI.ORDEM as Ordem,
                               FMI.ORDEM_TRANSACAO as OrdemTransacao,
                               FMI.QUANTIDADE as Quantidade,
                               FMI.VAL_TOTAL_REAL_ITEM as TotalRealItem
                          from FAT_MOVIMENTO_ITEM FMI
                               left join PEC_ITEM_ESTOQUE PIE 
                            on (FMI.EMPRESA = PIE.EMPRESA
                           and  FMI.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
                         where FMI.EMPRESA = :empresa
                           and FMI.REVENDA = :revenda
                           and FMI.NUMERO_NOTA_FISCAL = :numeroNotaFiscal
                           and FMI.SERIE_NOTA_FISCAL = :serieNotaFiscal
                           and FMI.TIPO_TRANSACAO = :tipoTransacao
                           and FMI.CONTADOR = :contador
                         order by FMI.ORDEM";

            // Bound by name in the same way as the other single-invoice queries.
            return DbContext.ObterLista<DadosSimplificadoItemModel>(comando, new
            {
                empresa,
                revenda,
                numeroNotaFiscal,
                serieNotaFiscal,
                tipoTransacao,
                contador
            });
        }
    }
}
