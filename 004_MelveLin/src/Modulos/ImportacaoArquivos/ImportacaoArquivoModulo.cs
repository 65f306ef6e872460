/*
 * Stores generic file-import layouts in IMP_GENERICA_LAYOUT and their columns in
 * IMP_GENERICA_LAYOUT_COLUNAS, and turns uploaded file bytes into lists of typed objects by
 * following one such layout. Every layout and column write follows the same pattern: open a local
 * transaction when none is given, validate, execute, commit only if the transaction is local, and
 * on failure roll back and rethrow as BeltaroException. For reading, ObterLayout loads a layout
 * header and attaches its columns ordered by position. ObterListaCadastro then picks fixed-width,
 * delimited or XML parsing from layout.Tipo, matches each column to a property of T by name
 * through reflection, and converts the text with ConverterValores. Separately, properties marked
 * with ImportacaoGenericaAttribute drive the builders of SELECT and UPDATE statement text.
 */
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Compartilhado;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.Attributes;
using MelveLin.Utils.ImportacaoArquivos;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Modulos.ImportacaoArquivos
{
    public class ImportacaoArquivoModulo : BaseModulo
    {
        public ImportacaoArquivoModulo() : base() { }
        public ImportacaoArquivoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Creates a throwaway instance of T, so T needs a public parameterless constructor or
        /// Activator throws. It then reflects over the public properties and returns one entry for
        /// each property that carries ImportacaoGenericaAttribute, with CampoRef set to the
        /// property name. Example: a property Preco whose attribute has ColunaTabela "PRECO" yields
        /// CampoRef "Preco" and ColunaTabela "PRECO". The order follows GetProperties.
        /// </summary>
        public List<CamposProcessoResult> ObterListaCamposProcesso<T>() where T : class
        {
            var propriedades = ((T)Activator.CreateInstance(typeof(T))).GetType().GetProperties().ToList();
            var registros = new List<CamposProcessoResult>();
            foreach (var item in propriedades)
            {
                // Attributes inherited from base members are not considered (inherit is false).
                // Properties without the attribute give null here and are skipped.
                var propAtributo = (ImportacaoGenericaAttribute)item.GetCustomAttributes(typeof(ImportacaoGenericaAttribute), false).FirstOrDefault();

                if (propAtributo != null)
                {
                    registros.Add(new CamposProcessoResult
                    {
                        Atualizavel = propAtributo.Atualizavel,
                        ColunaTabela = propAtributo.ColunaTabela,
                        CampoRef = item.Name,
                        Descricao = propAtributo.Descricao
                    });
                }
            }

            return registros;
        }

        /// <summary>
        /// Builds a SELECT whose columns are aliased with the property names, so the rows map back
        /// onto T's properties by name. The where text is appended verbatim, so the caller must
        /// include the WHERE keyword itself.
        /// </summary>
        public string MontaSqlSelect<T>(string tabela, string where) where T : class
        {

            string SQLSelect = string.Empty;
            string Campos = string.Empty;

            var camposProcessamento = ObterListaCamposProcesso<T>();
            // With no attributed properties the result is an empty string rather than a statement
            // with no columns.
            if (camposProcessamento == null || camposProcessamento.Count == 0)
            {
                return SQLSelect;
            }

            foreach (var item in camposProcessamento)
            {
                // Example: columns COD and VAL on properties Codigo and Valor give "COD Codigo,VAL
                // Valor," before the trim below.
                Campos += $"{item.ColunaTabela}" + " " + $"{item.CampoRef}" + ",";
            }


            // The list is non-empty at this point, so there is always one trailing comma to drop.
            Campos = Campos.Substring(0, Campos.Length - 1);

            SQLSelect = $@"SELECT {Campos} 
                       FROM {tabela}
                            {where}";

            return SQLSelect;
        }


        /// <summary>
        /// Only properties whose attribute has Atualizavel set become SET items. Each item is
        /// written as "COLUMN = :Property", so an object of T passed as the parameter source binds
        /// by property name. Example: Preco on PRECO gives " PRECO = :Preco". Returns an empty
        /// string when nothing is updatable. As with MontaSqlSelect, the where text is appended as
        /// given.
        /// </summary>
        public string MontaSqlUpdate<T>(string tabela, string where) where T : class
        {
            string SQLUpdate = string.Empty;
            string CamposUpdate = string.Empty;

            var camposProcessamento = ObterListaCamposProcesso<T>().FindAll(item => item.Atualizavel == true);

            if (camposProcessamento == null || camposProcessamento.Count == 0)
            {
                return SQLUpdate;
            }

            foreach (var item in camposProcessamento)
            {
                CamposUpdate += $" {item.ColunaTabela} = :{item.CampoRef},";
            }


            // Drops the trailing comma left by the loop. The list is known to be non-empty here.
            CamposUpdate = CamposUpdate.Substring(0, CamposUpdate.Length - 1);

            SQLUpdate = $@"UPDATE {tabela}
                        SET {CamposUpdate}
                            {where}";

            return SQLUpdate;
        }

        /// <summary>
        /// Lists layouts with readable labels. TIPO 0 is shown as fixed columns, 1 as delimiter,
        /// and any other value as XML. PROCESSO 1 and 2 get names, and other values get an empty
        /// label.
        /// </summary>
        public List<LayoutArquivoResult> ObterListaLayoutResult(int? processo)
        {
            string SQLComando = @"SELECT IGL.LAYOUT Layout,
                                IGL.TIPO Tipo,
	                            CASE 
                                  WHEN IGL.TIPO = 0 THEN 
                                    'Colunas Fixas' 
                                  WHEN IGL.TIPO = 1 THEN 
                                    'Delimitador' 
                                  ELSE 
                                    'XML' 
                                END DesTipo,
	                            IGL.PROCESSO Processo, 
                                CASE
                                  WHEN IGL.PROCESSO = 1 THEN
                                    'Lista de Preço'
	                              WHEN IGL.PROCESSO = 2 THEN
								    'Lista de Preço Máquinas'
                                  ELSE
                                    ''
                                END DesProcesso ,
	                            IGL.DES_LAYOUT Descricao,
                                IGL.ATIVO Ativo
                           FROM IMP_GENERICA_LAYOUT IGL
                                ";

            // A null or non-positive processo makes the lifted comparison false, so every layout
            // is listed, including inactive ones. Example: processo 2 appends "WHERE IGL.PROCESSO
            // = 2 AND IGL.ATIVO = 'S'", which restricts the list to active layouts of that
            // process.
            SQLComando += processo > 0 ? $" WHERE IGL.PROCESSO = {processo} AND IGL.ATIVO = 'S' " : "";

            return DbContext.ObterLista<LayoutArquivoResult>(SQLComando);
        }

        /// <summary>
        /// Loads one layout header by number. Only when a row is found are its columns fetched and
        /// attached; otherwise the null from Obter is returned as is.
        /// </summary>
        public LayoutArquivo ObterLayout(int layout)
        {
            string SQLComando = $@"SELECT IGL.TIPO Tipo, 
                                IGL.PROCESSO Processo, 
                                IGL.DES_LAYOUT Descricao, 
                                IGL.DELIMITADOR Delimitador, 
                                IGL.IDENTIFICADOR_REG IdentificadorRegistro, 
                                IGL.PATH_XML PathXML,
                                IGL.ATIVO Ativo
                           FROM IMP_GENERICA_LAYOUT IGL
                          WHERE IGL.LAYOUT = {layout}
                       ORDER BY IGL.PROCESSO, IGL.LAYOUT";

            var registro = DbContext.Obter<LayoutArquivo>(SQLComando);
            if (registro != null)
            {
                registro.Colunas = ObterListaColunasLayout(layout);
            }
            return registro;
        }

        /// <summary>
        /// Returns the layout's columns ordered by POSICAO, each tagged with the parent layout's
        /// Tipo and Processo. The optional transaction lets the validation in ValidaLayoutColuna
        /// read rows inserted earlier in the same transaction, such as earlier columns of one
        /// InserirLayoutColunas batch.
        /// </summary>
        public List<ColunaArquivo> ObterListaColunasLayout(int layout, IDbTransaction dbTransaction = null)
        {
            string SQLComando = $@"SELECT IGL.LAYOUT Layout, 
                                IGL.TIPO Tipo,
                                IGLC.DES_PROPRIEDADE DesPropriedade, 
                                IGLC.TAG_XML TagXML, 
                                IGLC.POSICAO Posicao, 
                                IGLC.TAMANHO Tamanho, 
                                IGLC.ESCALA Escala,
                                IGL.PROCESSO Processo
                           FROM IMP_GENERICA_LAYOUT IGL 
                     INNER JOIN IMP_GENERICA_LAYOUT_COLUNAS IGLC ON (IGL.LAYOUT = IGLC.LAYOUT)
                          WHERE IGL.LAYOUT = {layout}
                       ORDER BY IGLC.POSICAO";

            // No parameter object is passed; the layout number is already interpolated into the
            // text.
            return DbContext.ObterLista<ColunaArquivo>(SQLComando, null, dbTransaction);
        }

        /// <summary>
        /// Counts other layouts (LAYOUT different from registro.Layout) with the same process, type
        /// and description, where the stored description is trimmed before the comparison. The
        /// parameters bind from registro's properties by name. Returns true when the count is zero.
        /// Because the record's own number is excluded, an update may keep its current description.
        /// </summary>
        public bool ValidaLayout(LayoutArquivo registro, IDbTransaction dbTransaction = null)
        {
            string SQLComando = $@"SELECT COUNT(1)
                           FROM IMP_GENERICA_LAYOUT
                          WHERE LAYOUT != :Layout
                            AND PROCESSO = :Processo
                            AND TIPO = :Tipo
                            AND TRIM(DES_LAYOUT) = :Descricao";

            var valida = DbContext.ObterScalar<int>(SQLComando, registro, dbTransaction);
            return valida == 0;
        }

        /// <summary>
        /// The new number is taken before validation so that :Layout holds a value during the
        /// duplicate check. The return value is a status message; duplicates and database errors
        /// arrive as BeltaroException.
        /// </summary>
        public string InserirLayout(LayoutArquivo registro, IDbTransaction dbTransaction = null)
        {
            // trLocal records whether this call opened the transaction. Only the opener commits or
            // rolls back, so a caller that passes its own transaction keeps control of the
            // outcome.
            bool trLocal = false;

            if (dbTransaction == null)
            {
                dbTransaction = DbContext.BeginTrasaction();
                trLocal = true;
            }

            try
            {
                // BuscaProximoNumeroTran runs inside the same transaction, so the number it yields
                // is part of the work rolled back on failure.
                registro.Layout = new FuncoesGerais(DbContext).BuscaProximoNumeroTran(1, 1, "IMP_GENERICA_LAYOUT", "LAYOUT", 1, "", 0, dbTransaction);

                if (!ValidaLayout(registro, dbTransaction))
                {
                    throw new Exception("Não é permitido mais de um layout com a mesma descrição. Verifique!");
                }


                string SQLComando = $@"INSERT INTO 
                                IMP_GENERICA_LAYOUT 
                                    (LAYOUT, PROCESSO, DES_LAYOUT, TIPO, DELIMITADOR, IDENTIFICADOR_REG, PATH_XML, ATIVO) 
                                VALUES
                                    (:Layout, :Processo, :Descricao, :Tipo, :Delimitador, :IdentificadorRegistro, :PathXML, :Ativo)";

                var result = DbContext.Execute(SQLComando, registro, dbTransaction);

                if (trLocal)
                {
                    DbContext.CommitTransaction();
                }

                // result is the affected row count from Execute; for this single-row insert that
                // is normally 1, which gives "1 Incluídos com sucesso!".
                if (result > 0)
                {
                    return $"{result} Incluídos com sucesso!";
                }

                return $@"Nenhum registro foi incluído. Verifique!";
            }
            catch (Exception ex)
            {
                if (trLocal)
                {
                    DbContext.RollbackTransaction();
                }
                // Any error, including the validation message above, is rethrown as
                // BeltaroException carrying only the message text.
                throw new BeltaroException(ex.Message);
            }
        }
        /// <summary>
        /// registro.Layout selects the row to update. The duplicate check excludes that row, so
        /// only another layout with the same process, type and description blocks the change. A
        /// successful update returns a message; zero matched rows raise an error.
        /// </summary>
        public string AtualizarLayout(LayoutArquivo registro, IDbTransaction dbTransaction = null)
        {
            bool trLocal = false;

            if (dbTransaction == null)
            {
                dbTransaction = DbContext.BeginTrasaction();
                trLocal = true;
            }

            try
            {
                if (!ValidaLayout(registro, dbTransaction))
                {
                    throw new Exception("Não é permitido mais de um layout com a mesma descrição. Verifique!");
                }

                string SQLComando = $@"UPDATE IMP_GENERICA_LAYOUT
                                SET PROCESSO = :Processo,
                                    DES_LAYOUT = :Descricao,
                                    TIPO = :Tipo,
                                    DELIMITADOR = :Delimitador,
                                    IDENTIFICADOR_REG = :IdentificadorRegistro,
                                    PATH_XML = :PathXML,
                                    ATIVO = :Ativo
                              WHERE LAYOUT = :Layout";

                var result = DbContext.Execute(SQLComando, registro, dbTransaction);

                if (trLocal)
                {
                    DbContext.CommitTransaction();
                }

                if (result > 0)
                {
                    return $"Registro atualizado com sucesso!";
                }

                // Thrown inside the try, so it passes through the catch below and reaches the
                // caller as a new BeltaroException with the same message.
                throw new BeltaroException("Nenhum registro foi atualizado. Verifique!");
            }
            catch (Exception ex)
            {
                if (trLocal)
                {
                    DbContext.RollbackTransaction();
                }
                throw new BeltaroException(ex.Message);
            }
        }

        /// <summary>
        /// Applies three rules before a column write. On insertion, the position must not already
        /// exist in the layout: with positions 1, 2 and 3 stored, inserting Posicao 2 is rejected.
        /// For fixed-column files Tamanho must not be 0, and a null Tamanho is not equal to 0, so
        /// it passes. For XML files the tag must not be used at a different position, which lets an
        /// update keep its own tag. Tipo is read from the incoming column, not from the stored
        /// layout.
        /// </summary>
        public void ValidaLayoutColuna(ColunaArquivo coluna, TipoOperacao tpOperacao, IDbTransaction dbTransaction = null)
        {
            var registrosLayout = ObterListaColunasLayout(coluna.Layout, dbTransaction);

            if (tpOperacao == TipoOperacao.INCLUSAO && registrosLayout.Where(item => item.Posicao == coluna.Posicao).Count() > 0)
            {
                throw new BeltaroException("A posição já possui outro registro! Fazer a exclusão e inclusão novamente.");
            }

            if (coluna.Tipo == TipoArquivo.ColunasFixas && coluna.Tamanho == 0)
            {
                // The plain Exception here and below is wrapped as BeltaroException by the calling
                // write methods' catch blocks.
                throw new Exception("O Tamanho deve ser maior que 0. Verifique!");
            }

            if (coluna.Tipo == TipoArquivo.Xml && registrosLayout.Where(item => item.TagXML == coluna.TagXML && item.Posicao != coluna.Posicao).Count() > 0)
            {
                throw new Exception("A Tag XML já está vinculada a outro registro. Verifique!");
            }
        }

        /// <summary>
        /// Returns the affected row count, which InserirLayoutColunas adds up. It is inserted only
        /// after the insertion rules of ValidaLayoutColuna pass.
        /// </summary>
        public int InserirLayoutColuna(ColunaArquivo coluna, IDbTransaction dbTransaction = null)
        {
            bool trLocal = false;

            if (dbTransaction == null)
            {
                dbTransaction = DbContext.BeginTrasaction();
                trLocal = true;
            }

            try
            {
                ValidaLayoutColuna(coluna, TipoOperacao.INCLUSAO, dbTransaction);

                string SQLComando = $@"INSERT INTO 
                                IMP_GENERICA_LAYOUT_COLUNAS 
                                    (LAYOUT, POSICAO, DES_PROPRIEDADE, TAG_XML, TAMANHO, ESCALA) 
                                VALUES
                                    (:Layout, :Posicao, :DesPropriedade, :TagXML, :Tamanho, :Escala)";

                var result = DbContext.Execute(SQLComando, coluna, dbTransaction);

                if (trLocal)
                {
                    DbContext.CommitTransaction();
                }

                return result;
            }
            catch (Exception ex)
            {
                if (trLocal)
                {
                    DbContext.RollbackTransaction();
                }
                throw new BeltaroException(ex.Message);
            }
        }
        /// <summary>
        /// Rows are keyed by Layout and Posicao, so this method cannot move a column to another
        /// position. ALTERACAO skips the position-collision check, because the position is expected
        /// to already exist.
        /// </summary>
        public int AtualizarLayoutColuna(ColunaArquivo coluna, IDbTransaction dbTransaction = null)
        {
            bool trLocal = false;

            if (dbTransaction == null)
            {
                dbTransaction = DbContext.BeginTrasaction();
                trLocal = true;
            }

            try
            {
                ValidaLayoutColuna(coluna, TipoOperacao.ALTERACAO, dbTransaction);

                string SQLComando = $@"UPDATE IMP_GENERICA_LAYOUT_COLUNAS
                                SET DES_PROPRIEDADE = :DesPropriedade,
                                    TAG_XML = :TagXML,
                                    TAMANHO = :Tamanho,
                                    ESCALA = :Escala
                              WHERE LAYOUT = :Layout
                                AND POSICAO = :Posicao";

                var result = DbContext.Execute(SQLComando, coluna, dbTransaction);

                if (trLocal)
                {
                    DbContext.CommitTransaction();
                }

                return result;
            }
            catch (Exception ex)
            {
                if (trLocal)
                {
                    DbContext.RollbackTransaction();
                }
                throw new BeltaroException(ex.Message);
            }
        }
        /// <summary>
        /// Parameters come from an anonymous object whose property names match :Layout and
        /// :Posicao. When nothing matches, 0 is returned and no exception is raised.
        /// </summary>
        public int ExcluirLayoutColuna(int layout, int posicao, IDbTransaction dbTransaction = null)
        {
            bool trLocal = false;

            if (dbTransaction == null)
            {
                dbTransaction = DbContext.BeginTrasaction();
                trLocal = true;
            }

            try
            {
                string SQLComando = $@"DELETE FROM IMP_GENERICA_LAYOUT_COLUNAS
                              WHERE LAYOUT = :Layout
                                AND POSICAO = :Posicao";

                var result = DbContext.Execute(SQLComando, new { Layout = layout, Posicao = posicao }, dbTransaction);

                if (trLocal)
                {
                    DbContext.CommitTransaction();
                }

                return result;
            }
            catch (Exception ex)
            {
                if (trLocal)
                {
                    DbContext.RollbackTransaction();
                }
                throw new BeltaroException(ex.Message);
            }
        }

        /// <summary>
        /// All columns go through one shared transaction. The inner calls receive a non-null
        /// transaction, so they neither commit nor roll back themselves. A failure on any column
        /// rolls back every earlier insert when this method opened the transaction. Example: three
        /// valid columns give "3 Incluídos com sucesso!"; an empty collection gives the "Nenhum
        /// registro" message.
        /// </summary>
        public string InserirLayoutColunas(IEnumerable<ColunaArquivo> colunas, IDbTransaction dbTransaction = null)
        {
            bool trLocal = false;

            if (dbTransaction == null)
            {
                dbTransaction = DbContext.BeginTrasaction();
                trLocal = true;
            }

            try
            {
                int qtde = 0;
                foreach (var coluna in colunas)
                {
                    // Each insert validates against columns already inserted in this transaction,
                    // so two columns in one batch with the same Posicao make the second one fail.
                    qtde = qtde + InserirLayoutColuna(coluna, dbTransaction);
                }

                if (trLocal)
                {
                    DbContext.CommitTransaction();
                }

                if (qtde > 0)
                {
                    return $"{qtde} Incluídos com sucesso!";
                }

                return $@"Nenhum registro foi incluído. Verifique!";
            }
            catch (Exception ex)
            {
                if (trLocal)
                {
                    DbContext.RollbackTransaction();
                }
                throw new BeltaroException(ex.Message);
            }
        }

        /// <summary>
        /// The bytes are decoded with Encoding.Default before LoadXml. Because LoadXml receives a
        /// string, an encoding declaration in the XML prolog does not change how the bytes were
        /// read. Malformed XML throws, and ObterListaCadastro turns that into its generic message.
        /// </summary>
        private static XmlDocument GetXMLArquivo(byte[] conteudoArquivo)
        {
            var conteudoXml = Encoding.Default.GetString(conteudoArquivo);
            var xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(conteudoXml);
            return xmlDoc;
        }

        /// <summary>
        /// Decodes with Encoding.Default and splits on Environment.NewLine. Empty entries are kept,
        /// so a trailing line break produces a final empty string, which the parsers skip.
        /// </summary>
        private static string[] GetLinhasArquivo(byte[] conteudoArquivo)
        {
            var conteudoArquivoConvertido = Encoding.Default.GetString(conteudoArquivo);
            // When the text contains no Environment.NewLine at all, every carriage return becomes
            // one, so a file separated only by "\r" still splits into lines.
            if (!conteudoArquivoConvertido.Contains(Environment.NewLine))
            {
                conteudoArquivoConvertido = conteudoArquivoConvertido.Replace("\r", Environment.NewLine);
            }

            return conteudoArquivoConvertido.Split(Environment.NewLine);
        }

        /// <summary>
        /// Converts one text field to the property's type. Nullable&lt;T&gt; is unwrapped first so
        /// that int? converts like int, and any type code without a case gets the raw string.
        /// escala is used only for double properties.
        /// </summary>
        private static object ConverterValores(string valorAtual, PropertyInfo propertyInfo, int escala = 0)
        {
            var type = propertyInfo.PropertyType;

            if (propertyInfo.PropertyType.IsGenericType && propertyInfo.PropertyType.GetGenericTypeDefinition() == typeof(Nullable<>))
                type = propertyInfo.PropertyType.GetGenericArguments()[0];

            var typeCode = Type.GetTypeCode(type);

            object valor;

            switch (typeCode)
            {
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                    valor = valorAtual.ToInt();
                    break;
                case TypeCode.Int64:
                case TypeCode.UInt64:
                    valor = valorAtual.ToLong();
                    break;
                case TypeCode.String:
                    valor = valorAtual.ToString().Trim();
                    break;
                case TypeCode.Char:
                    valor = valorAtual.ToChar();
                    break;
                case TypeCode.Double:
                    // With escala set, the decimal digits are cut, not rounded, to escala places.
                    // Example: "12.3456" with escala 2 becomes "12,3456", the kept digits are
                    // "34", and the truncated integer part, a comma and "34" are parsed again.
                    // Example for fewer digits: "1.5" with escala 3 keeps "5".
                    if (escala > 0)
                    {
                        if (valorAtual.Contains(',') || valorAtual.Contains('.'))
                        {
                            var valorBase = valorAtual.Replace('.', ',');
                            var valorDecimalLayout = valorBase.Substring(valorBase.IndexOf(',') + 1, Math.Min(valorBase.Substring(valorBase.IndexOf(',') + 1).Length, escala));

                            valor = ((Math.Truncate(valorBase.ToDouble())).ToString() + "," + valorDecimalLayout).ToDouble();
                        }
                        else
                        {
                            // Without a separator the last escala digits are taken as decimals.
                            // Example: "12345" with escala 2 becomes 12345 / 100 = 123.45.
                            valor = valorAtual.ToDouble() / Math.Pow(10, escala);
                        }
                    }
                    else
                    {
                        valor = valorAtual.Replace('.', ',').ToDouble();
                    }
                    break;
                case TypeCode.Decimal:
                    // Decimal properties ignore escala. Only the dot-to-comma swap happens before
                    // conversion.
                    valor = valorAtual.Replace('.', ',').ToDecimal();
                    break;
                case TypeCode.DateTime:
                    valor = valorAtual.ToDateTime();
                    break;
                default:
                    valor = valorAtual;
                    break;
            }

            return valor;
        }

        /// <summary>
        /// Each node selected by PathXML, evaluated from the document element, produces one
        /// instance of T. Only its direct child nodes are read, and a child maps to the first
        /// column whose TagXML equals the node name exactly. Children with no column, and columns
        /// with no matching property, are ignored. A selected node with no mapped children is still
        /// added with default values.
        /// </summary>
        private static List<T> ObterListaCadastroXML<T>(XmlDocument doc, LayoutArquivo layout, List<PropertyInfo> propriedades) where T : class
        {
            var registros = new List<T>();
            var listaElementos = doc.DocumentElement.SelectNodes(layout.PathXML);
            foreach (XmlNode item in listaElementos)
            {
                var registro = (T)Activator.CreateInstance(typeof(T));

                foreach (XmlNode node in item.ChildNodes)
                {
                    var coluna = layout.Colunas.Where(x => x.TagXML == node.Name).FirstOrDefault();

                    if (coluna != null)
                    {
                        var propriedade = propriedades.Where(x => x.Name == coluna.DesPropriedade).FirstOrDefault();

                        if (propriedade != null)
                        {
                            var valor = ConverterValores(node.InnerText, propriedade, coluna.Escala);
                            propriedade.SetValue(registro, valor);
                        }
                    }
                }
                registros.Add(registro);
            }

            return registros;

        }

        /// <summary>
        /// Here Posicao is a zero-based character offset, and the identifier is not stripped, so
        /// offsets count from the very start of the line. Example: Posicao 3 with Tamanho 5 on
        /// "ABCDEFGHIJ" reads "DEFGH". A line shorter than Posicao + Tamanho, or a null Tamanho,
        /// throws, and ObterListaCadastro reports that as a layout error.
        /// </summary>
        private static List<T> ObterListaCadastroColunasFixas<T>(byte[] conteudoArquivo, LayoutArquivo layout, List<PropertyInfo> propriedades) where T : class
        {
            var registros = new List<T>();

            var linhas = GetLinhasArquivo(conteudoArquivo);

            foreach (var linha in linhas)
            {
                // Only non-blank lines that start with IdentificadorRegistro become records. An
                // empty (or null) identifier matches every non-blank line.
                if (!string.IsNullOrEmpty(linha) && linha.StartsWith(layout.IdentificadorRegistro ?? string.Empty))
                {
                    var registro = (T)Activator.CreateInstance(typeof(T));
                    foreach (var coluna in layout.Colunas)
                    {
                        var propriedade = propriedades.Where(x => x.Name == coluna.DesPropriedade).FirstOrDefault();

                        if (propriedade != null)
                        {
                            var valor = ConverterValores(linha.Substring(coluna.Posicao, coluna.Tamanho.Value), propriedade, coluna.Escala);
                            propriedade.SetValue(registro, valor);
                        }
                    }

                    registros.Add(registro);
                }
            }

            return registros;
        }

        /// <summary>
        /// Here Posicao is a one-based field number after splitting on Delimitador. With
        /// atualizaIdentificadorRegistro set, every non-empty line is taken whatever its
        /// identifier, and the line is split whole.
        /// </summary>
        private static List<T> ObterListaCadastroDelimitado<T>(byte[] conteudoArquivo, LayoutArquivo layout, List<PropertyInfo> propriedades, bool atualizaIdentificadorRegistro = false)
        {
            var registros = new List<T>();

            var linhas = GetLinhasArquivo(conteudoArquivo);

            var campos = new string[0];

            foreach (var linha in linhas)
            {
                // Blank lines pass this filter when the identifier is empty, and the check inside
                // skips them.
                if (string.IsNullOrEmpty(layout.IdentificadorRegistro) || linha.StartsWith(layout.IdentificadorRegistro) || atualizaIdentificadorRegistro)
                {

                    if (!string.IsNullOrEmpty(linha))
                    {
                        var registro = (T)Activator.CreateInstance(typeof(T));
                        if (atualizaIdentificadorRegistro)
                        {
                            // Example with delimiter ";" and identifier "01": the line "01;ABC;10"
                            // splits into "01", "ABC" and "10". Without the flag, the prefix is
                            // removed first, leaving ";ABC;10", which splits into "", "ABC" and
                            // "10".
                            campos = linha.Split(layout.Delimitador);
                        }
                        else
                        {
                            // Without atualizaIdentificadorRegistro, the record identifier is
                            // removed from the start of the line before splitting. Nothing is
                            // removed when IdentificadorRegistro is empty, which lets every line
                            // through the filter above.
                            campos = linha.Substring(layout.IdentificadorRegistro?.Length ?? 0).Split(layout.Delimitador);
                        }



                        for (int i = 0; i < campos.Length; i++)
                        {
                            // Field index i matches the column whose Posicao is i + 1. Fields
                            // without a column are ignored, and columns beyond the field count
                            // leave their properties at default values.
                            var coluna = layout.Colunas.Where(x => x.Posicao == i + 1).FirstOrDefault();

                            if (coluna != null)
                            {
                                var propriedade = propriedades.Where(x => x.Name == coluna.DesPropriedade).FirstOrDefault();

                                if (propriedade != null)
                                {
                                    var atual = campos[i];


                                    // Every occurrence of the identifier inside any field is
                                    // replaced, not only a leading one.
                                    if (!string.IsNullOrEmpty(layout.IdentificadorRegistro))
                                    {

                                        //Precisamos trocar por " ", e não por String.Empty para que a função ConvertToDateTime consiga quebrar a String
                                        //usando o espaço como separador, desta forma retirando o identificador indesejado da string.
                                        if (atual.Contains(layout.IdentificadorRegistro))
                                        {
                                            atual = atual.Replace(layout.IdentificadorRegistro, " ");
                                        }
                                    }


                                    var valor = ConverterValores(atual, propriedade, coluna.Escala);
                                    propriedade.SetValue(registro, valor);
                                }
                            }
                        }

                        // Every non-empty line that passes the filter yields one record, even if
                        // none of its fields mapped to a property.
                        registros.Add(registro);
                    }
                }
            }

            return registros;
        }

        /// <summary>
        /// Entry point for parsing a file. Property lookup uses the exact, case-sensitive
        /// DesPropriedade name, and atualizaIdentificadorRegistro affects only delimited layouts. A
        /// Tipo without a case returns an empty list.
        /// </summary>
        public List<T> ObterListaCadastro<T>(byte[] conteudoArquivo, LayoutArquivo layout, bool atualizaIdentificadorRegistro = false) where T : class
        {
            try
            {
                var registroExemplo = (T)Activator.CreateInstance(typeof(T));

                var propriedades = registroExemplo.GetType().GetProperties().ToList();

                switch (layout.Tipo)
                {
                    case TipoArquivo.ColunasFixas:
                        return ObterListaCadastroColunasFixas<T>(conteudoArquivo, layout, propriedades);
                    case TipoArquivo.Delimitado:
                        return ObterListaCadastroDelimitado<T>(conteudoArquivo, layout, propriedades, atualizaIdentificadorRegistro);
                    case TipoArquivo.Xml:
                        return ObterListaCadastroXML<T>(GetXMLArquivo(conteudoArquivo), layout, propriedades);
                    default:
                        return new List<T>();

                }
            }
            catch
            {
                throw new BeltaroException("Não foi possível importar o arquivo, verifique o layout!");
            }
        }

        /// <summary>
        /// INCLUSAO turns on the position-uniqueness check in ValidaLayoutColuna, and ALTERACAO
        /// leaves it off. Because the enum is nested, callers refer to it as
        /// ImportacaoArquivoModulo.TipoOperacao.
        /// </summary>
        public enum TipoOperacao
        {
            INCLUSAO = 0,
            ALTERACAO = 1
        }
    }
}
