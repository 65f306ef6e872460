/*
 * Computes a per-seller vehicle sales score, as a list of rows or as a rendered report.
 * InicializaParametrosScoreVendedores supplies the thirteen named parameter rows that the caller
 * fills in and sends back in the request. CalcularScore validates the request and assembles one
 * grouped SQL statement from fixed text plus optional fragments held in a slot list. It then runs
 * two extra queries per seller, BuscaNota and BuscaUsados, and derives a profitability figure from
 * the selected cost columns. GerarRelatorio chains CalcularScore with
 * ConfiguraParametrosRelScoreVendedores, which looks parameters up by their exact Descricao, so
 * the two methods must agree on those strings.
 */
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// Every query in this class runs through DbContext, which is not declared here and so comes
    /// from BaseModulo.
    /// </summary>
    public class ScoreVendedoresVeiculosModulo : BaseModulo
    {
        /// <summary>
        /// Returns one parameter row per score criterion, in a fixed order, with only Descricao set
        /// and TipoValor set on two of them; Objetivo and Peso stay unset for the caller to fill.
        /// </summary>
        public List<ParametroScoreVendedoresVeiModel> InicializaParametrosScoreVendedores()
        {
            List<ParametroScoreVendedoresVeiModel> ListaParametros = new List<ParametroScoreVendedoresVeiModel>();
            // These texts are the lookup keys that ConfiguraParametrosRelScoreVendedores matches
            // with ==, so renaming an entry here without changing it there makes its Find return
            // null.
            List<string> ParametrosNome = new List<string>
            {
                "Venda Unidade",
                "Rentabilidade",
                "Valor Financiado Proposta",
                "Soma Demais Retornos FI",
                "Troca Veículos Usados",
                "Retorno Acessórios",
                "Retorno Emplacamentos",
                "Retorno Seguros",
                "Retorno Lavagens",
                "Retorno Livre 1",
                "Retorno Livre 2",
                "Nota Desempenho Vendedor",
                "Nota Mínima"
            };

            foreach(string nome in ParametrosNome)
            {
                ParametroScoreVendedoresVeiModel parametro = new ParametroScoreVendedoresVeiModel
                {
                    Descricao = nome
                };
                // Index 0 is "Venda Unidade" and index 12 is "Nota Mínima", so only those two get
                // TipoValor 'N'; the rest keep the model's default. IndexOf returns the first
                // match, which is correct only while every name is unique.
                if(ParametrosNome.IndexOf(nome) == 0 || ParametrosNome.IndexOf(nome) == 12)
                {
                    parametro.TipoValor = 'N';
                }

                ListaParametros.Add(parametro);
            }

            return ListaParametros;
        }

        /// <summary>
        /// Builds one SELECT that yields a row per user with sale count, sale value, return sums or
        /// counts, financed value and six cost aggregates, then maps each row to a score line.
        /// Validation runs first and may fill request.EmpresaRevenda, so the filter built from it
        /// below depends on that call order.
        /// </summary>
        public ScoreVendedoresResponseModel CalcularScore(ScoreVendedoresVeiFiltroModel request)
        {
            // Throws before any SQL is built when a required return or transaction list is empty.
            ValidaDadosCalcularScore(request);

            List<string> listaAlias = new List<string>();
            StringBuilder Sql = new StringBuilder();
            // Sixteen null slots. Each slot index is a fixed position in the final statement: 1 to
            // 4 and 6 to 9 are select columns, 10 holds the last columns plus FROM and WHERE, and
            // 11 and 12 hold extra WHERE conditions. Slot 0 and slot 5 are never filled.
            listaAlias.AddRange(new string[16]);
            // The base column list ends with a comma, so every column fragment appended after it
            // must also end with ", " until slot 10, whose last column has none before FROM.
            Sql.Append(@"SELECT GUS.USUARIO Usuario, 
                             GUS.NOME NomeUsuario,
                             MAX (GR.VALOR) EmpresaRevenda, 
                           COUNT(FMV.VEICULO) QUANTIDADE, 
                             SUM((FMC.TOT_NOTA_FISCAL - COALESCE(FMC.VALDESCONTO, 0))) ValVenda, ");

            // For each optional return type, a non-empty list produces an aggregated subquery
            // column and an empty one produces a zero column under the same alias, so the result
            // shape stays the same and mapping by alias still works.
            if (!String.IsNullOrEmpty(request.DemaisRetornos))
            {
                listaAlias[1] = SqlTipoRetorno("SUM", request.DemaisRetornos, "Demais", "IN");
            }
            else listaAlias[1] = " SUM(0) Demais, ";

            if (!String.IsNullOrEmpty(request.Acessorios))
            {
                listaAlias[2] = SqlTipoRetorno("SUM", request.Acessorios, "Acessorios", "IN");
            }
            else listaAlias[2] = " SUM(0) Acessorios, ";

            if (!String.IsNullOrEmpty(request.Emplacamentos))
            {
                // Emplacamentos and Seguros pass "COUNT" twice, so each sale counts its distinct
                // proposals with matching returns instead of summing return values; SqlTipoRetorno
                // turns the outer aggregate back into SUM.
                listaAlias[3] = SqlTipoRetorno("COUNT", request.Emplacamentos, "Emplacamento", "IN", "COUNT");
            }
            else listaAlias[3] = " SUM(0) Emplacamento, ";

            if (!String.IsNullOrEmpty(request.Seguros))
            {
                listaAlias[4] = SqlTipoRetorno("COUNT", request.Seguros, "Seguro", "IN", "COUNT");
            }
            else listaAlias[4] = " SUM(0) Seguro, ";

            // Financed value per sale comes from the proposal's final negotiation for the same
            // company, dealership and contact as the invoice, then is summed over the user's
            // sales.
            listaAlias[6] = @" SUM((SELECT SUM(NEG.VAL_FINANCIADO) 
                                        FROM VEI_NEGOCIACAO NEG, 
                                            VEI_PROPOSTA PRO
                                        WHERE PRO.EMPRESA = FMC.EMPRESA 
                                        AND PRO.REVENDA = FMC.REVENDA 
                                        AND PRO.CONTATO = FMC.CONTATO 
                                        AND PRO.EMPRESA = NEG.EMPRESA 
                                        AND PRO.REVENDA = NEG.REVENDA
                                        AND PRO.PROPOSTA = NEG.PROPOSTA 
                                        AND PRO.NEGOCIACAO_FINAL = NEG.NEGOCIACAO)) Financiamento, ";

            if (!String.IsNullOrEmpty(request.Lavagens))
            {
                listaAlias[7] = SqlTipoRetorno("SUM", request.Lavagens, "Lavagem", "IN");
            }
            else listaAlias[7] = " SUM(0) Lavagem, ";

            if (!String.IsNullOrEmpty(request.Livre1))
            {
                listaAlias[8] = SqlTipoRetorno("SUM", request.Livre1, "Livre1", "IN");
            }
            else listaAlias[8] = " SUM(0) Livre1, ";


            if (!String.IsNullOrEmpty(request.Livre2))
            {
                listaAlias[9] = SqlTipoRetorno("SUM", request.Livre2, "Livre2", "IN");
            }
            else listaAlias[9] = " SUM(0) Livre2, ";

            // Each of the six cost columns adds, per vehicle, the active formula lines flagged '+'
            // in one of CUSTO_TOTAL, LUCRO_BRUTO or MARGEM_CONTRIBUICAO and subtracts those
            // flagged '-'. VAL_HISTORICO feeds the ...Hist columns and VAL_PRESENTE feeds the
            // ...Pres columns. COALESCE turns a missing side into 0: '+' lines of 50000 and 2000
            // with a '-' line of 1500 give 50500. This slot also carries FROM and WHERE. The GR
            // join builds "EMPRESA.REVENDA,NOME_FANTASIA" for the origin dealership, which is
            // split again after the query.
            listaAlias[10] = @" SUM(COALESCE((SELECT SUM(VVC.VAL_HISTORICO) 
                                                    FROM VEI_VEICULO_CUSTEIO VVC, 
                                                         VEI_FORMULA_LINHA   VFL
                                                WHERE VVC.EMPRESA = VEI.EMPRESA 
                                                    AND VVC.VEICULO = VEI.VEICULO 
                                                    AND VVC.EMPRESA = VFL.EMPRESA 
                                                    AND VVC.FORMULA = VFL.FORMULA 
                                                    AND VVC.LINHA_FORMULA = VFL.LINHA_FORMULA 
                                                    AND VFL.CUSTO_TOTAL = '+' 
                                                    AND VFL.STATUS  = 'A' 
                                                GROUP BY VVC.EMPRESA, VVC.VEICULO),0)-
                                        COALESCE((SELECT SUM(VVC.VAL_HISTORICO) 
                                                    FROM VEI_VEICULO_CUSTEIO VVC, 
                                                        VEI_FORMULA_LINHA   VFL 
                                                WHERE VVC.EMPRESA = VEI.EMPRESA 
                                                    AND VVC.VEICULO = VEI.VEICULO 
                                                    AND VVC.EMPRESA = VFL.EMPRESA 
                                                    AND VVC.FORMULA = VFL.FORMULA 
                                                    AND VVC.LINHA_FORMULA = VFL.LINHA_FORMULA 
                                                    AND VFL.CUSTO_TOTAL = '-' 
                                                    AND VFL.STATUS  = 'A' 
                                                GROUP BY VVC.EMPRESA, VVC.VEICULO),0)) ValCustoHist, 
                                    SUM(COALESCE((SELECT SUM(VVC.VAL_PRESENTE) 
                                                    FROM VEI_VEICULO_CUSTEIO VVC, 
	                                                    VEI_FORMULA_LINHA   VFL  
                                                WHERE VVC.EMPRESA = VEI.EMPRESA 
                                                    AND VVC.VEICULO = VEI.VEICULO 
                                                    AND VVC.EMPRESA = VFL.EMPRESA 
                                                    AND VVC.FORMULA = VFL.FORMULA 
                                                    AND VVC.LINHA_FORMULA = VFL.LINHA_FORMULA 
                                                    AND VFL.CUSTO_TOTAL = '+' 
                                                    AND VFL.STATUS  = 'A'
                                                GROUP BY VVC.EMPRESA, VVC.VEICULO),0)- 
		                                COALESCE((SELECT SUM(VVC.VAL_PRESENTE) 
                                                    FROM VEI_VEICULO_CUSTEIO VVC, 
	                                                    VEI_FORMULA_LINHA   VFL 
                                                WHERE VVC.EMPRESA = VEI.EMPRESA 
                                                    AND VVC.VEICULO = VEI.VEICULO 
                                                    AND VVC.EMPRESA = VFL.EMPRESA 
                                                    AND VVC.FORMULA = VFL.FORMULA 
                                                    AND VVC.LINHA_FORMULA = VFL.LINHA_FORMULA 
                                                    AND VFL.CUSTO_TOTAL = '-' 
                                                    AND VFL.STATUS  = 'A' 
                                                GROUP BY VVC.EMPRESA, VVC.VEICULO),0)) ValCustoPres,  
                                    SUM(COALESCE((SELECT SUM(VVC.VAL_HISTORICO)  
                                                    FROM VEI_VEICULO_CUSTEIO VVC,  
	                                                    VEI_FORMULA_LINHA   VFL 
                                                WHERE VVC.EMPRESA = VEI.EMPRESA  
                                                    AND VVC.VEICULO = VEI.VEICULO  
                                                    AND VVC.EMPRESA = VFL.EMPRESA  
                                                    AND VVC.FORMULA = VFL.FORMULA  
                                                    AND VVC.LINHA_FORMULA = VFL.LINHA_FORMULA  
                                                    AND VFL.LUCRO_BRUTO = '+' 
                                                    AND VFL.STATUS  = 'A' 
                                                GROUP BY VVC.EMPRESA, VVC.VEICULO),0)- 
		                                COALESCE((SELECT SUM(VVC.VAL_HISTORICO) 
                                                    FROM VEI_VEICULO_CUSTEIO VVC, 
	                                                    VEI_FORMULA_LINHA   VFL  
                                                WHERE VVC.EMPRESA = VEI.EMPRESA 
                                                    AND VVC.VEICULO = VEI.VEICULO 
                                                    AND VVC.EMPRESA = VFL.EMPRESA 
                                                    AND VVC.FORMULA = VFL.FORMULA 
                                                    AND VVC.LINHA_FORMULA = VFL.LINHA_FORMULA 
                                                    AND VFL.LUCRO_BRUTO = '-' 
                                                    AND VFL.STATUS  = 'A' 
                                                GROUP BY VVC.EMPRESA, VVC.VEICULO),0)) ValLBrutoHist, 
                                    SUM(COALESCE((SELECT SUM(VVC.VAL_PRESENTE) 
                                                    FROM VEI_VEICULO_CUSTEIO VVC, 
	                                                    VEI_FORMULA_LINHA   VFL  
                                                WHERE VVC.EMPRESA = VEI.EMPRESA 
                                                    AND VVC.VEICULO = VEI.VEICULO 
                                                    AND VVC.EMPRESA = VFL.EMPRESA 
                                                    AND VVC.FORMULA = VFL.FORMULA 
                                                    AND VVC.LINHA_FORMULA = VFL.LINHA_FORMULA 
                                                    AND VFL.LUCRO_BRUTO = '+' 
                                                    AND VFL.STATUS  = 'A'
                                                GROUP BY VVC.EMPRESA, VVC.VEICULO),0)- 
		                                COALESCE((SELECT SUM(VVC.VAL_PRESENTE) 
                                                    FROM VEI_VEICULO_CUSTEIO VVC, 
	                                                    VEI_FORMULA_LINHA   VFL 
                                                WHERE VVC.EMPRESA = VEI.EMPRESA 
                                                    AND VVC.VEICULO = VEI.VEICULO 
                                                    AND VVC.EMPRESA = VFL.EMPRESA 
                                                    AND VVC.FORMULA = VFL.FORMULA 
                                                    AND VVC.LINHA_FORMULA = VFL.LINHA_FORMULA 
                                                    AND VFL.LUCRO_BRUTO = '-' 
                                                    AND VFL.STATUS  = 'A' 
                                                GROUP BY VVC.EMPRESA, VVC.VEICULO),0)) ValLBrutoPres,  
                                    SUM(COALESCE((SELECT SUM(VVC.VAL_HISTORICO)  
                                                    FROM VEI_VEICULO_CUSTEIO VVC,  
	                                                    VEI_FORMULA_LINHA   VFL 
                                                WHERE VVC.EMPRESA = VEI.EMPRESA  
                                                    AND VVC.VEICULO = VEI.VEICULO  
                                                    AND VVC.EMPRESA = VFL.EMPRESA  
                                                    AND VVC.FORMULA = VFL.FORMULA  
                                                    AND VVC.LINHA_FORMULA = VFL.LINHA_FORMULA  
                                                    AND VFL.MARGEM_CONTRIBUICAO = '+' 
                                                    AND VFL.STATUS  = 'A' 
                                                GROUP BY VVC.EMPRESA, VVC.VEICULO),0)- 
		                                COALESCE((SELECT SUM(VVC.VAL_HISTORICO) 
                                                    FROM VEI_VEICULO_CUSTEIO VVC, 
	                                                    VEI_FORMULA_LINHA   VFL  
                                                WHERE VVC.EMPRESA = VEI.EMPRESA 
                                                    AND VVC.VEICULO = VEI.VEICULO 
                                                    AND VVC.EMPRESA = VFL.EMPRESA 
                                                    AND VVC.FORMULA = VFL.FORMULA 
                                                    AND VVC.LINHA_FORMULA = VFL.LINHA_FORMULA 
                                                    AND VFL.MARGEM_CONTRIBUICAO = '-' 
                                                    AND VFL.STATUS  = 'A' 
                                                GROUP BY VVC.EMPRESA, VVC.VEICULO),0)) ValMargemHist, 
                                    SUM(COALESCE((SELECT SUM(VVC.VAL_PRESENTE) 
                                                    FROM VEI_VEICULO_CUSTEIO VVC, 
	                                                    VEI_FORMULA_LINHA   VFL  
                                                WHERE VVC.EMPRESA = VEI.EMPRESA 
                                                    AND VVC.VEICULO = VEI.VEICULO 
                                                    AND VVC.EMPRESA = VFL.EMPRESA 
                                                    AND VVC.FORMULA = VFL.FORMULA 
                                                    AND VVC.LINHA_FORMULA = VFL.LINHA_FORMULA 
                                                    AND VFL.MARGEM_CONTRIBUICAO = '+' 
                                                    AND VFL.STATUS  = 'A'
                                                GROUP BY VVC.EMPRESA, VVC.VEICULO),0)- 
		                                COALESCE((SELECT SUM(VVC.VAL_PRESENTE) 
                                                    FROM VEI_VEICULO_CUSTEIO VVC, 
	                                                    VEI_FORMULA_LINHA   VFL 
                                                WHERE VVC.EMPRESA = VEI.EMPRESA 
                                                    AND VVC.VEICULO = VEI.VEICULO 
                                                    AND VVC.EMPRESA = VFL.EMPRESA 
                                                    AND VVC.FORMULA = VFL.FORMULA 
                                                    AND VVC.LINHA_FORMULA = VFL.LINHA_FORMULA 
                                                    AND VFL.MARGEM_CONTRIBUICAO = '-' 
                                                    AND VFL.STATUS  = 'A' 
                                                GROUP BY VVC.EMPRESA, VVC.VEICULO),0)) ValMargemPres 
                            FROM FAT_MOVIMENTO_CAPA FMC 
                                    left outer join (
                                                        select 
                                                          REVENDA, 
                                                          EMPRESA, 
                                                          cast(
                                                            EMPRESA as varchar(1000)
                                                          )+ cast(
                                                            '.' as varchar(1000)
                                                          )+ cast(
                                                            REVENDA as varchar(1000)
                                                          )+ cast(
                                                            ',' as varchar(1000)
                                                          )+ cast(
                                                            NOME_FANTASIA as varchar(1000)
                                                          ) VALOR 
                                                        FROM 
                                                          GER_REVENDA
                                                      ) GR on (
                                                        GR.EMPRESA = FMC.EMPRESA_ORIGEM 
                                                        and GR.REVENDA = FMC.REVENDA_ORIGEM
                                                      ),
                                    FAT_MOVIMENTO_VEICULO FMV,   
                                    VEI_VEICULO VEI,             
                                    FAT_TIPO_TRANSACAO TT,       
                                    GER_USUARIO GUS 
                            WHERE FMC.EMPRESA = FMV.EMPRESA   
                                AND FMC.REVENDA = FMV.REVENDA   
                                AND FMC.NUMERO_NOTA_FISCAL = FMV.NUMERO_NOTA_FISCAL  
                                AND FMC.SERIE_NOTA_FISCAL  = FMV.SERIE_NOTA_FISCAL   
                                AND FMC.TIPO_TRANSACAO     = FMV.TIPO_TRANSACAO      
                                AND FMC.CONTADOR           = FMV.CONTADOR            
                                AND FMC.TIPO_TRANSACAO     = TT.TIPO_TRANSACAO       
                                AND FMV.EMPRESA = VEI.EMPRESA  
                                AND FMV.VEICULO = VEI.VEICULO  
                                AND TT.TIPO = 'S' 
                                AND TT.SUBTIPO_TRANSACAO = 'N' 
                                AND FMC.STATUS = 'F'  
                                AND FMC.USUARIO            = GUS.USUARIO  ";

            // Drops a sale when another row with STATUS 'F' in the same company and dealership has
            // FATOPERACAO_ORIGINAL equal to this sale's FATOPERACAO.
            if (request.NaoListarVeiDevolvidos)
            {
                listaAlias[11] = @" AND NOT EXISTS (SELECT 1 
                        FROM FAT_MOVIMENTO_CAPA FMC1     
                        WHERE FMC.EMPRESA = FMC1.EMPRESA 
                        AND   FMC.REVENDA = FMC1.REVENDA 
                        AND   FMC.FATOPERACAO = FMC1.FATOPERACAO_ORIGINAL 
                        AND   FMC1.STATUS = 'F') ";
            }

            // 'T' means no new/used filter. When NaoListarVeiDevolvidos is false, slot 11 is still
            // null here, and C# string concatenation treats null as empty, so += still produces
            // just this condition. :Tipo is bound from the request property of the same name.
            if(request.Tipo != 'T')
            {
                listaAlias[11] += " AND VEI.NOVO_USADO = :Tipo";
            }

            // The date range is always applied; :DtaReferenciaIni and :DtaReferenciaFim bind by
            // name from the request object passed to ObterLista.
            listaAlias[12] = @" AND FMC.DTA_ENTRADA_SAIDA BETWEEN :DtaReferenciaIni AND :DtaReferenciaFim";


            // Each optional user, user-group or department list adds one more AND condition to
            // slot 12, built from the comma-separated request text; empty lists add nothing.
            if (!String.IsNullOrEmpty(request.Usuarios))
            {
                listaAlias[12] += " AND " + CNPUtils.AjustaInSelect("GUS.USUARIO", request.Usuarios, "IN", 995, true);
            }

            if (!String.IsNullOrEmpty(request.GrupoUsuarios))
            {
                listaAlias[12] += " AND " + CNPUtils.AjustaInSelect("GUS.GRUPO", request.GrupoUsuarios, "IN", 995, true);
            }

            if (!String.IsNullOrEmpty(request.Departamentos))
            {
                // Departments are matched on the three-part key company;dealership;department,
                // using the separators passed here.
                listaAlias[12] += " AND " + new FuncoesGerais().SQLChaveCompostaCNPUtilsV2(request.Departamentos,
                "FMC.EMPRESA;FMC.REVENDA;FMC.DEPARTAMENTO", ".", ",", "S");
            }


            // ConsiderarRevenda decides which dealership the EmpresaRevenda filter applies to: 'N'
            // filters on the invoice's own FMC.EMPRESA and FMC.REVENDA, and any other value
            // filters on the origin columns that the GR join also uses.
            if (request.ConsiderarRevenda == 'N')
            {
                if (!String.IsNullOrEmpty(request.EmpresaRevenda))
                {
                    listaAlias[12] += " AND (" + CNPUtils.SQLEmpresaRevendaCNPUtils(request.EmpresaRevenda, "FMC.EMPRESA", "FMC.REVENDA", 2, false, false) + ")";
                }
            }
            else
            {
                if (!String.IsNullOrEmpty(request.EmpresaRevenda))
                {
                    listaAlias[12] += " AND (" + CNPUtils.SQLEmpresaRevendaCNPUtils(request.EmpresaRevenda, "FMC.EMPRESA_ORIGEM", "FMC.REVENDA_ORIGEM", 2, false, false) + ")";
                }
            }

            // Appends slots 1 to 12 in index order, which is what places columns before FROM and
            // WHERE conditions after it. Null slots append nothing, because StringBuilder.Append
            // ignores a null string.
            for (int i = 1; i <= 12; i++)
            {
                Sql.Append(listaAlias[i]);
            }

            // Grouping by user and name gives one result row per seller, so COUNT(FMV.VEICULO) is
            // that seller's number of sold vehicle movements in the period.
            Sql.Append(" GROUP BY GUS.USUARIO, GUS.NOME ");


            // The request object supplies the named bind parameters; the fragments built from
            // lists are already inlined in the SQL text.
            var listaVeiculos = DbContext.ObterLista<BuscaVeiculosScoreVendedoresModel>(Sql.ToString(), request);
            List<ScoreVendedoresVeiculosModel> listaScoreVendedores = new List<ScoreVendedoresVeiculosModel>();

            if (listaVeiculos.Any())
            {
                // Every seller row triggers two more database round trips, one for the performance
                // grade and one for the used-vehicle count.
                listaVeiculos.ForEach(veiculo =>
                {
                    ScoreVendedoresVeiculosModel scoreVendedor = new ScoreVendedoresVeiculosModel
                    {
                        OrdemLinha = "A",
                        Vendedor = veiculo.Usuario,
                        VendedorOrdem = veiculo.NomeUsuario,
                        Usuario = veiculo.NomeUsuario,
                        Venda = veiculo.Quantidade,
                        Seguro = veiculo.Seguro,
                        Emplacamento = veiculo.Emplacamento,
                        Acessorios = veiculo.Acessorios,
                        Retorno = veiculo.Demais,
                        Lavagem = veiculo.Lavagem,
                        ValorFinanciado = veiculo.Financiamento,
                        RetornoLivre1 = veiculo.Livre1,
                        RetornoLivre2 = veiculo.Livre2,
                        EmpresaRevenda = veiculo.EmpresaRevenda?.Substring(0, veiculo.EmpresaRevenda.IndexOf(','))
                    };
                    // Revenda takes everything after the first comma of
                    // "EMPRESA.REVENDA,NOME_FANTASIA", and EmpresaRevenda above takes everything
                    // before it, so "1.3,Loja" yields "1.3" and "Loja". A null join result leaves
                    // both null.
                    scoreVendedor.Revenda = veiculo.EmpresaRevenda?.Substring((veiculo.EmpresaRevenda.IndexOf(',') + 1), (veiculo.EmpresaRevenda.Length - (veiculo.EmpresaRevenda.IndexOf(',') + 1)));
                    // Only the month of the start date is used for the grade lookup.
                    scoreVendedor.NotaQualidade = BuscaNota(veiculo.Usuario, request.DtaReferenciaIni);
                    // Counts the seller's invoices in the full date range whose transaction type
                    // is in TransfEntradaUsados.
                    scoreVendedor.Troca = BuscaUsados(veiculo.Usuario, request.DtaReferenciaIni, request.DtaReferenciaFim, request.TransfEntradaUsados);

                    // Rentabilidade is sale value minus one of six cost aggregates, picked by
                    // price option and price type. For example, option 'B' with type 'H', ValVenda
                    // 100000 and ValLBrutoHist 92000 gives 8000. Any letter pair not listed leaves
                    // Rentabilidade at its default value.
                    switch (request.RentabilidadeOpcaoPreco)
                    {
                        case 'B': //Bruto
                            switch (request.RentabilidadeTipoPreco)
                            {
                                // 'H' picks the columns built from VAL_HISTORICO and 'P' picks the
                                // columns built from VAL_PRESENTE; the same split repeats in each
                                // option below.
                                case 'H':
                                    scoreVendedor.Rentabilidade = (veiculo.ValVenda - veiculo.ValLBrutoHist);
                                    break;
                                case 'P':
                                    scoreVendedor.Rentabilidade = (veiculo.ValVenda - veiculo.ValLBrutoPres);
                                    break;
                            }
                            break;
                        // Uses the CUSTO_TOTAL aggregates.
                        case 'L': //Líquido
                            switch (request.RentabilidadeTipoPreco)
                            {
                                case 'H':
                                    scoreVendedor.Rentabilidade = (veiculo.ValVenda - veiculo.ValCustoHist);
                                    break;
                                case 'P':
                                    scoreVendedor.Rentabilidade = (veiculo.ValVenda - veiculo.ValCustoPres);
                                    break;
                            }
                            break;
                        // Uses the MARGEM_CONTRIBUICAO aggregates.
                        case 'G': //Margem de Contribuição
                            switch (request.RentabilidadeTipoPreco)
                            {
                                case 'H':
                                    scoreVendedor.Rentabilidade = (veiculo.ValVenda - veiculo.ValMargemHist);
                                    break;
                                case 'P':
                                    scoreVendedor.Rentabilidade = (veiculo.ValVenda - veiculo.ValMargemPres);
                                    break;
                            }
                            break;
                    }
                    listaScoreVendedores.Add(scoreVendedor);
                });
            }

            // Sorting is by Usuario, which holds the user's name rather than the user code. An
            // empty query result gives an empty list, not null.
            return new ScoreVendedoresResponseModel()
            {
                ScoreVendedores = listaScoreVendedores.OrderBy(p=>p.Usuario).ToList(),
            };
        }

        /// <summary>
        /// Flattens the parameter list into the report model by exact Descricao match. Every one of
        /// the thirteen descriptions must be present, and each needs Objetivo and, except for "Nota
        /// Mínima", Peso set. Otherwise Find returns null and the member access throws, or .Value
        /// on an empty nullable throws InvalidOperationException.
        /// </summary>
        public ParametrosRelScoreVendedoresVeiModel ConfiguraParametrosRelScoreVendedores(List<ParametroScoreVendedoresVeiModel> parametros)
        {
            ParametrosRelScoreVendedoresVeiModel parametrosScore = new ParametrosRelScoreVendedoresVeiModel();
            ParametroScoreVendedoresVeiModel parametro = parametros.Find(p => p.Descricao == "Venda Unidade");
            parametrosScore.VendaObj = parametro.Objetivo.Value;
            parametrosScore.VendaPeso = parametro.Peso.Value;
            parametro = parametros.Find(p => p.Descricao == "Rentabilidade");
            parametrosScore.LucroHisObj = parametro.Objetivo.Value;
            parametrosScore.LucroHisPeso = parametro.Peso.Value;
            // TipoValor 'T' becomes "Total" and any other value, including 'N' or unset, becomes
            // "Média". "Venda Unidade" and "Nota Mínima" never have their TipoValor read.
            parametrosScore.LucroHisTipoValor = parametro.TipoValor == 'T' ? "Total" : "Média";
            parametro = parametros.Find(p => p.Descricao == "Valor Financiado Proposta");
            parametrosScore.FinanciamentoObj = parametro.Objetivo.Value;
            parametrosScore.FinanciamentoPeso = parametro.Peso.Value;
            parametrosScore.FinanciamentoTipoValor = parametro.TipoValor == 'T' ? "Total" : "Média";
            parametro = parametros.Find(p => p.Descricao == "Soma Demais Retornos FI");
            parametrosScore.DemaisRetornosObj = parametro.Objetivo.Value;
            parametrosScore.DemaisRetornosPeso = parametro.Peso.Value;
            parametrosScore.DemaisRetornosTipoValor = parametro.TipoValor == 'T' ? "Total" : "Média";
            parametro = parametros.Find(p => p.Descricao == "Troca Veículos Usados");
            parametrosScore.TrocaUsadosObj = parametro.Objetivo.Value;
            parametrosScore.TrocaUsadosPeso = parametro.Peso.Value;
            parametrosScore.TrocaUsadosTipoValor = parametro.TipoValor == 'T' ? "Total" : "Média";
            parametro = parametros.Find(p => p.Descricao == "Retorno Acessórios");
            parametrosScore.AcessoriosObj = parametro.Objetivo.Value;
            parametrosScore.AcessoriosPeso = parametro.Peso.Value;
            parametrosScore.AcessoriosTipoValor = parametro.TipoValor == 'T' ? "Total" : "Média";
            parametro = parametros.Find(p => p.Descricao == "Retorno Emplacamentos");
            parametrosScore.EmplacamentoObj = parametro.Objetivo.Value;
            parametrosScore.EmplacamentoPeso = parametro.Peso.Value;
            parametrosScore.EmplacamentoTipoValor = parametro.TipoValor == 'T' ? "Total" : "Média";
            parametro = parametros.Find(p => p.Descricao == "Retorno Seguros");
            parametrosScore.SeguroObj = parametro.Objetivo.Value;
            parametrosScore.SeguroPeso = parametro.Peso.Value;
            parametrosScore.SeguroTipoValor = parametro.TipoValor == 'T' ? "Total" : "Média";
            parametro = parametros.Find(p => p.Descricao == "Retorno Lavagens");
            parametrosScore.LavagemObj = parametro.Objetivo.Value;
            parametrosScore.LavagemPeso = parametro.Peso.Value;
            parametrosScore.LavagemTipoValor = parametro.TipoValor == 'T' ? "Total" : "Média";
            parametro = parametros.Find(p => p.Descricao == "Nota Desempenho Vendedor");
            parametrosScore.NotaObj = parametro.Objetivo.Value;
            parametrosScore.NotaPeso = parametro.Peso.Value;
            parametrosScore.NotaTipoValor = parametro.TipoValor == 'T' ? "Total" : "Média";
            parametro = parametros.Find(p => p.Descricao == "Retorno Livre 1");
            parametrosScore.Livre1Obj = parametro.Objetivo.Value;
            parametrosScore.Livre1Peso = parametro.Peso.Value;
            parametrosScore.Livre1TipoValor = parametro.TipoValor == 'T' ? "Total" : "Média";
            parametro = parametros.Find(p => p.Descricao == "Retorno Livre 2");
            parametrosScore.Livre2Obj = parametro.Objetivo.Value;
            parametrosScore.Livre2Peso = parametro.Peso.Value;
            parametrosScore.Livre2TipoValor = parametro.TipoValor == 'T' ? "Total" : "Média";
            // Only Objetivo is read for the minimum grade; its Peso is ignored.
            parametro = parametros.Find(p => p.Descricao == "Nota Mínima");
            parametrosScore.NotaMinima = parametro.Objetivo.Value;

            return parametrosScore;
        }

        /// <summary>
        /// Fills EmpresaRevenda from the single company and dealership when none is given, for
        /// example Empresa 1 and Revenda 3 become "1.3". It then demands six lists and throws the
        /// status-412 error when any of them is null or empty. Livre1, Livre2 and the user, group
        /// and department filters stay optional. The request is modified in place.
        /// </summary>
        public void ValidaDadosCalcularScore(ScoreVendedoresVeiFiltroModel request)
        {
            if(String.IsNullOrEmpty(request.EmpresaRevenda))
            {
                request.EmpresaRevenda = request.Empresa.ToString() + "." + request.Revenda.ToString();
            }

            // TransfEntradaUsados is required because BuscaUsados inlines it into an IN condition
            // for every seller.
            if(String.IsNullOrEmpty(request.DemaisRetornos) || String.IsNullOrEmpty(request.Lavagens) ||
                String.IsNullOrEmpty(request.Seguros) || String.IsNullOrEmpty(request.Emplacamentos) ||
                String.IsNullOrEmpty(request.TransfEntradaUsados) || String.IsNullOrEmpty(request.Acessorios))
            {
                throw new ExceptionManager.BeltaroException("[Erro 2079] Informe todos os campos solicitados para continuar.", "", null, 412);
            }

        }

        /// <summary>
        /// Returns one select-list column of the form "OUTER((SELECT INNER (...) ... )) alias, ",
        /// which always ends with a comma, so it must not be the last column before FROM.
        /// </summary>
        public string SqlTipoRetorno(string operacao, string tipoRetorno, string nomeAlias, string opConjunto, string operacao2 = "")
        {
            // With "SUM" and no second operation the inner and outer aggregates are both SUM, so
            // return values are summed per sale and then over the seller's sales.
            if(String.IsNullOrEmpty(operacao2) && operacao == "SUM")
            {
                operacao2 = operacao;
            }

            string parametro;
            // "COUNT" switches the inner argument to DISTINCT proposals and the outer aggregate to
            // SUM. The inner aggregate still comes from operacao2, so callers pass "COUNT" there
            // as well: ("COUNT", list, "Seguro", "IN", "COUNT") yields SUM((SELECT COUNT (DISTINCT
            // PRO.PROPOSTA) ...)) Seguro.
            if (operacao == "COUNT")
            {
                parametro = " (DISTINCT PRO.PROPOSTA) ";
                operacao = "SUM";
            }
            else parametro = " (RET.VAL_RETORNO)";


            // The subquery is correlated to the outer FMC row through company, dealership and
            // contact, and to returns through the proposal.
            string Sql = $@"{operacao} ((SELECT {operacao2} {parametro} 
                                               FROM VEI_RETORNO RET, 
                                                    VEI_PROPOSTA PRO
                                              WHERE PRO.EMPRESA = FMC.EMPRESA 
                                                AND PRO.REVENDA = FMC.REVENDA 
                                                AND PRO.CONTATO = FMC.CONTATO 
                                                AND PRO.EMPRESA = RET.EMPRESA 
                                                AND PRO.REVENDA = RET.REVENDA
                                                AND PRO.PROPOSTA = RET.PROPOSTA";

            // With "IN" the return types become an IN condition on RET.TIPO_RETORNO. With any
            // other value tipoRetorno is appended verbatim as SQL, so it must bring its own
            // leading AND and spacing.
            if (opConjunto == "IN")
            {
                Sql += " AND " + CNPUtils.AjustaInSelect("RET.TIPO_RETORNO", tipoRetorno, "IN", 995, true) + " ";
            }
            else Sql += tipoRetorno;

            // Restricting to the proposal's final negotiation keeps returns from earlier
            // negotiations of the same proposal out of the total.
            Sql += @" AND PRO.NEGOCIACAO_FINAL = RET.NEGOCIACAO)) " + nomeAlias + ", ";

            return Sql;
        }

        /// <summary>
        /// Reads the seller's performance grade for the year and month of the start date, through
        /// the user's default dealership (GUV.PADRAO = 'S') and the salesperson linked to that user
        /// there.
        /// </summary>
        public decimal BuscaNota(string usuario, DateTime dtaReferenciaIni)
        {
            // Builds a yyyyMM integer: the month is padded to two digits, so month 3 ends in "03"
            // and year Y gives Y*100+3.
            int anoMes = Int32.Parse(dtaReferenciaIni.Year.ToString() + dtaReferenciaIni.Month.ToString("00"));
            string Sql = @"SELECT NOTA_DESEMPENHO
                                  FROM FAT_VENDEDOR FVE,          
                                       FAT_OBJETIVO_VENDEDOR FOV, 
                                       GER_USUARIO_REVENDA  GUV   
                                 WHERE GUV.USUARIO = :usuario
                                   AND GUV.PADRAO  = 'S'       
                                   AND GUV.EMPRESA = FVE.EMPRESA 
                                   AND GUV.REVENDA = FVE.REVENDA 
                                   AND GUV.USUARIO = FVE.USUARIO 
                                   AND FVE.EMPRESA = FOV.EMPRESA 
                                   AND FVE.REVENDA = FOV.REVENDA 
                                   AND FVE.VENDEDOR = FOV.VENDEDOR 
                                   AND FOV.ANO_MES  = :anoMes";

            // Returned as decimal into NotaQualidade.
            return DbContext.ObterScalar<decimal>(Sql, new { usuario, anoMes });
        }

        /// <summary>
        /// Counts finalized (STATUS 'F') invoices credited through FAT_NOTAS_VENDEDOR to any
        /// salesperson row whose USUARIO is this user, within the inclusive date range and limited
        /// to the given transaction types.
        /// </summary>
        public decimal BuscaUsados(string usuario, DateTime dtaReferenciaIni, DateTime dtaReferenciaFim, string transfEntradaUsados)
        {
            // The transaction-type list is inlined into the SQL text, while user and dates are
            // bound as named parameters.
            string Sql = @"SELECT COUNT(FNV.NUMERO_NOTA_FISCAL) USADOS_TROCA
                                  FROM FAT_NOTAS_VENDEDOR FNV,
                                        FAT_VENDEDOR FVE,     
                                        FAT_MOVIMENTO_CAPA FME      
                                 WHERE FME.EMPRESA            = FNV.EMPRESA  
                                   AND FME.REVENDA            = FNV.REVENDA     
                                   AND FME.NUMERO_NOTA_FISCAL = FNV.NUMERO_NOTA_FISCAL  
                                   AND FME.SERIE_NOTA_FISCAL  = FNV.SERIE_NOTA_FISCAL 
                                   AND FME.TIPO_TRANSACAO     = FNV.TIPO_TRANSACAO   
                                   AND FME.CONTADOR           = FNV.CONTADOR    
                                   AND FNV.EMPRESA            = FVE.EMPRESA   
                                   AND FNV.REVENDA            = FVE.REVENDA    
                                   AND FNV.VENDEDOR           = FVE.VENDEDOR   
                                   AND FME.STATUS             = 'F' 
                                   AND FVE.USUARIO            = :usuario 
                                   AND FME.DTA_ENTRADA_SAIDA between :dtaReferenciaIni 
                                   AND                               :dtaReferenciaFim 
                                   AND " + CNPUtils.AjustaInSelect("FME.TIPO_TRANSACAO", transfEntradaUsados, "IN", 995, true) + " ";

            // The count is returned as decimal and assigned to Troca.
            return DbContext.ObterScalar<decimal>(Sql, new { usuario, dtaReferenciaIni, dtaReferenciaFim, transfEntradaUsados});
        }

        /// <summary>
        /// Produces the rendered report bytes. CalcularScore validates and may fill
        /// request.EmpresaRevenda before anything else runs, so a validation error stops report
        /// generation early.
        /// </summary>
        public byte[] GerarRelatorio(ScoreVendedoresVeiFiltroModel request)
        {
            ScoreVendedoresResponseModel listaVendedores = CalcularScore(request);
            // The header uses the request's single company and dealership even when the
            // EmpresaRevenda filter selects several.
            RelatorioDadosGeralModel parametrosGerais = new RelatorioDadosGeralModel
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                NomeUsuario = String.Empty,
                NomeFantasia = new GerRevendaModulo().RetornaNomeFantasia(request.Empresa, request.Revenda)
            };

            // request.Parametros must carry the full set of descriptions from
            // InicializaParametrosScoreVendedores with values filled, or this mapping throws.
            ParametrosRelScoreVendedoresVeiModel parametros = ConfiguraParametrosRelScoreVendedores(request.Parametros);
            // The sorted seller rows, header data and flattened parameters are handed together to
            // the report class, whose byte array is returned unchanged.
            var Relatorio = new RelatorioScoreVendedoresVeiculosModulo(listaVendedores.ScoreVendedores, parametrosGerais, parametros).GeraRelatorio();

            return Relatorio;
        }
    }
}
