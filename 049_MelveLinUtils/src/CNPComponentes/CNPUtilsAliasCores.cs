using System.Reflection;
using System.Text.RegularExpressions;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Telefonia;
using MelveLin.Infra;
using MelveLin.Utils.FENLEMEXComponentes;

namespace MelveLin.Utils.CNPComponentes
{
    public static partial class CNPUtils
    {
        /// <summary>
        /// Rewrites the column aliases of the query ("... AS CL_CHASSI") to the names of the
        /// properties of the model that carry them in [ColumnBeltaro] ("... AS Chassi"), so the
        /// rows map onto the model by name. Only aliases written after AS are touched; the
        /// comparison ignores case and a quoted alias ("CL_CHASSI") is rewritten too.
        /// </summary>
        public static void AlterarAliasSQL(Type tipo, ref string sql)
        {
            if (tipo == null || string.IsNullOrEmpty(sql))
                return;

            foreach (var propriedade in tipo.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                foreach (var coluna in propriedade.GetCustomAttributes<ColumnBeltaro>())
                {
                    if (string.IsNullOrWhiteSpace(coluna.Value))
                        continue;

                    var padrao = @"\bAS\s+""?" + Regex.Escape(coluna.Value.Trim()) + @"""?(?![\w$#])";
                    sql = Regex.Replace(sql, padrao, "AS " + propriedade.Name, RegexOptions.IgnoreCase);
                }
            }
        }

        /// <summary>
        /// The Delphi colour table offered for the status colours: name (clRed...) and "#RRGGBB".
        /// </summary>
        public static List<ListColorModel> GetListaCores()
        {
            return new List<ListColorModel>
            {
                FENLEMEXUtils.ReturnObj("clBlack", 0, "#000000"),
                FENLEMEXUtils.ReturnObj("clMaroon", 0, "#800000"),
                FENLEMEXUtils.ReturnObj("clRed", 0, "#FA0000"),
                FENLEMEXUtils.ReturnObj("clGreen", 0, "#008000"),
                FENLEMEXUtils.ReturnObj("clOlive", 0, "#808000"),
                FENLEMEXUtils.ReturnObj("clLime", 0, "#00FF00"),
                FENLEMEXUtils.ReturnObj("clYellow", 0, "#FFFF00"),
                FENLEMEXUtils.ReturnObj("clNavy", 0, "#000080"),
                FENLEMEXUtils.ReturnObj("clPurple", 0, "#800080"),
                FENLEMEXUtils.ReturnObj("clTeal", 0, "#008080"),
                FENLEMEXUtils.ReturnObj("clGray", 0, "#808080"),
                FENLEMEXUtils.ReturnObj("clMedGray", 0, "#A0A0A4"),
                FENLEMEXUtils.ReturnObj("clSilver", 0, "#C0C0C0"),
                FENLEMEXUtils.ReturnObj("clMoneyGreen", 0, "#C0DCC0"),
                FENLEMEXUtils.ReturnObj("clSkyBlue", 0, "#A6CAF0"),
                FENLEMEXUtils.ReturnObj("clCream", 0, "#FFFBF0"),
                FENLEMEXUtils.ReturnObj("clBlue", 0, "#0000FF"),
                FENLEMEXUtils.ReturnObj("clFuchsia", 0, "#FF00FF"),
                FENLEMEXUtils.ReturnObj("clAqua", 0, "#00FFFF"),
                FENLEMEXUtils.ReturnObj("clWhite", 0, "#FFFFFF"),
            };
        }

        /// <summary>
        /// The fields of the table that FAT_CAMPOS_OBRIGATORIOS marks as required (OBRIGATORIO =
        /// 'S'): column name and the description shown to the user.
        /// </summary>
        public static List<CamposObrigatoriosModel> VerificaCamposObr(string tabela)
        {
            const string sql = @"select NOME_CAMPO as NomeCampo,
                                        DESCRICAO_CAMPO as DescricaoCampo
                                   from FAT_CAMPOS_OBRIGATORIOS
                                  where TABELA = :tabela
                                    and OBRIGATORIO = 'S'";

            using var dbContext = new MelveLinDbContextBuilder().Build();
            return dbContext.ObterLista<CamposObrigatoriosModel>(sql, new { tabela = tabela ?? string.Empty });
        }
    }
}
