/*
 * Builds and runs a SQL query that lists vehicles in stock, and returns the first result table.
 * ConsultaVeiculoEstoque starts from a fixed join of vehicle, follow-up sheet, model, situation
 * and family tables. It then appends optional filters and a fixed ordering. Family and department
 * lists pass through ListaIn, which turns comma-separated text into the items of a SQL IN list.
 */
using MelveLin.Utils;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using MelveLin.Utils.Gerencial;
using MelveLin.Utils.Geral;

namespace MelveLin.Gerencial.Modulos.Veiculos
{
    public class VeiculosEstoqueModulo
    {
        /// <summary>
        /// An empty string in any text parameter adds no filter for it. NovoUsado 0 keeps new
        /// vehicles, 1 keeps used ones, and any other value keeps both.
        /// </summary>
        public DataTable ConsultaVeiculoEstoque(string empresaRevenda, string SituacaoEstoque, string Familia, int NovoUsado, string DeptoVeiculo)
        {
            string SituacaoEstoque_ = SituacaoEstoque,
                Familia_ = Familia,
                DeptoVeiculo_ = DeptoVeiculo;
            int NovoUsado_ = NovoUsado;
            string empresaRevenda_ = empresaRevenda;
            bool filtro_vazio = empresaRevenda_ == "";

            // For paint type M, P or E, the public price adds the matching surcharge, with nulls
            // counted as zero. For example, a price of 50000 with VAL_PINTURA_M 1200 and type M
            // gives 51200. Any other type uses the base price. The joins are inner joins, so a
            // vehicle with no follow-up sheet row for its chassis is left out.
            string sql = @" select VEI.VEICULO,
                            VEI.EMPRESA,
                            VEI.REVENDA_ORIGEM REVENDA, 
                            VEI.MODELO, 
                            VEI.PRECO_CONCESSIONARIA,
                            VEI.EMPRESA,
                            VEI.REVENDA_ORIGEM, 
                            VEI.CHASSI, 
                            VEI.OPCIONAIS,  
                            VEI.NUMERO_NOTA_NFENTRADA, 
                            VEI.DTA_ENTRADA,
                            VEI.NOVO_USADO, 
                            VEI.SITUACAO, 
                            CASE FIC.TIPO_PINTURA
                                 WHEN 'M' THEN COALESCE(MOD.PRECO_PUBLICO, 0)+COALESCE(MOD.VAL_PINTURA_M, 0)
                                 WHEN 'P' THEN COALESCE(MOD.PRECO_PUBLICO, 0)+COALESCE(MOD.VAL_PINTURA_P, 0)
                                 WHEN 'E' THEN COALESCE(MOD.PRECO_PUBLICO, 0)+COALESCE(MOD.VAL_PINTURA_E, 0)
                                 ELSE COALESCE(MOD.PRECO_PUBLICO, 0)
                             END PRECO_PUBLICO,
                            MOD.DES_MODELO, 
                            FAM.DES_FAMILIA 
                 from   VEI_VEICULO VEI,
                        OFI_FICHA_SEGUIMENTO FIC,
                        VEI_MODELO MOD, 
                        VEI_SITUACAO SIT, 
                        VEI_FAMILIA FAM 
                 where  VEI.CHASSI  = FIC.CHASSI 
                        and    VEI.EMPRESA = MOD.EMPRESA
                        and    VEI.MODELO  = MOD.MODELO 
                        and    VEI.EMPRESA = SIT.EMPRESA
                        and    VEI.SITUACAO = SIT.SITUACAO
                        and    MOD.EMPRESA = FAM.EMPRESA
                        and    MOD.FAMILIA = FAM.FAMILIA 
                       ";
            if (SituacaoEstoque_ != "")
            {
                sql += " and    SIT.SITUACAO in (" + ConsultaGerencialUtils.PreparaIn(SituacaoEstoque_) + ") ";
            }
            else
            {
                // With no situation list given, only situations whose LOCALIZACAO is 'E' are kept.
                sql += " and    SIT.LOCALIZACAO = 'E'";
            }
            if (NovoUsado_ == 0)
            {
                sql += "   and VEI.NOVO_USADO = 'N'";
            } else if (NovoUsado_ == 1)
            {
                sql += "   and VEI.NOVO_USADO = 'U'";
            }
            if (Familia_ != "")
            {
                sql += "   and MOD.FAMILIA IN (" + ListaIn(Familia_) + ")";
            }
            if (DeptoVeiculo_ != "")
            {
                sql += " and VEI.DEPARTAMENTO in (" + ListaIn(DeptoVeiculo_) + ")";
            }

            // The clause from SQLEmpresaRevenda is wrapped in parentheses so that it joins the
            // earlier conditions as one ANDed term.
            if (empresaRevenda_ != "" && !filtro_vazio)
            {
                sql += " and (" + GeralUtils.SQLEmpresaRevenda(empresaRevenda_, "VEI.EMPRESA", "VEI.REVENDA_ORIGEM", 2) + ")";
            }

            sql += " order by VEI.EMPRESA, VEI.REVENDA_ORIGEM, VEI.VEICULO";

            // Only the first table of the returned data set is used.
            return Conexao.GetInstance().GetData(sql).Tables[0];
        }

        /// <summary>
        /// Numeric items are kept unquoted. Other items are quoted, with their inner quotes
        /// doubled. For example, "10, AB, 'C'" becomes 10,'AB','C'. An empty input yields a single
        /// empty quoted string.
        /// </summary>
        private static string ListaIn(string lista)
        {
            var itens = new List<string>();
            foreach (string item in lista.Split(','))
            {
                string valor = item.Trim();
                if (decimal.TryParse(valor, NumberStyles.Number, CultureInfo.InvariantCulture, out _))
                {
                    itens.Add(valor);
                    continue;
                }
                // Surrounding quotes are stripped first, so an item that is already quoted is not
                // quoted twice. The length check leaves a lone quote character unstripped.
                if (valor.Length >= 2 && valor.StartsWith("'") && valor.EndsWith("'"))
                {
                    valor = valor.Substring(1, valor.Length - 2);
                }
                itens.Add("'" + valor.Replace("'", "''") + "'");
            }
            return string.Join(",", itens);
        }
    }
}
