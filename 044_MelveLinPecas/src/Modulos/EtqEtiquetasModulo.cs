/*
 * Keeps parts label layouts and turns a layout into ZPL and a PNG preview. A layout is a header
 * row in ETQ_LAYOUT_CAPA, holding roll and label sizes in mm, plus its placed fields in
 * ETQ_LAYOUT_DADOS. Printing reads the header with ObterLayoutObrigatorio and the fields with
 * ObterListaEtqLayoutDados. GerarZpl then lays the fields out once per roll column and asks a
 * value function for each field's text: ValorExemplo for a test print, or ValorItem for a stock
 * item row read from PEC_ITEM_ESTOQUE. The static CamposDisponiveis list is shared by both value
 * functions, the item query and ObterListaCampos, and deleting or duplicating a layout runs in its
 * own transaction.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Layouts de etiquetas de peças (ETQ_LAYOUT_CAPA e ETQ_LAYOUT_DADOS) e a impressão ZPL
    /// (Zebra) de um layout, de teste ou com os dados de um item de estoque. A pré-visualização
    /// em PNG é feita pelo serviço Labelary, cujo endereço vem da variável de ambiente
    /// MELVELIN_LABELARY_URL.
    /// </summary>
    public class EtqEtiquetasModulo : BaseModulo
    {
        /// <summary>
        /// Environment variable whose value, when set, replaces UrlPreviewPadrao as the base
        /// address of the preview service.
        /// </summary>
        public const string VariavelUrlPreview = "MELVELIN_LABELARY_URL";
        private const string UrlPreviewPadrao = "http://api.labelary.com";

        /// <summary>
        /// Campos do cadastro do item (PEC_ITEM_ESTOQUE) que um layout pode imprimir. PropertyName
        /// é o nome com que a coluna é lida do banco.
        /// </summary>
        private static readonly List<CamposEtiquetasModel> CamposDisponiveis = new List<CamposEtiquetasModel>
        {
            Campo(1, "Código do item", "ITEM_ESTOQUE_PUB", TipoCamposEtiqueta.TextoCadastro, 30, 0, TipoCodigoBarras.Indefinido, "ItemEstoquePub"),
            Campo(2, "Descrição", "DES_ITEM_ESTOQUE", TipoCamposEtiqueta.TextoCadastro, 40, 0, TipoCodigoBarras.Indefinido, "DesItemEstoque"),
            Campo(3, "Preço público", "PRECO_PUBLICO_ATUAL", TipoCamposEtiqueta.NumeroCadastro, 15, 2, TipoCodigoBarras.Indefinido, "PrecoPublicoAtual"),
            Campo(4, "Preço à vista", "PRECO_A_VISTA", TipoCamposEtiqueta.NumeroCadastro, 15, 2, TipoCodigoBarras.Indefinido, "PrecoAVista"),
            Campo(5, "Unidade de medida", "UNIDADE_MEDIDA", TipoCamposEtiqueta.TextoCadastro, 3, 0, TipoCodigoBarras.Indefinido, "UnidadeMedida"),
            Campo(6, "Quantidade na embalagem", "QTD_EMBALAGEM", TipoCamposEtiqueta.NumeroCadastro, 10, 0, TipoCodigoBarras.Indefinido, "QtdEmbalagem"),
            Campo(7, "Marca", "MARCA", TipoCamposEtiqueta.TextoCadastro, 5, 0, TipoCodigoBarras.Indefinido, "Marca"),
            Campo(8, "Grupo", "GRUPO", TipoCamposEtiqueta.TextoCadastro, 5, 0, TipoCodigoBarras.Indefinido, "Grupo"),
            Campo(9, "Código EAN/GTIN (barras)", "COD_EAN_GTIN", TipoCamposEtiqueta.CodigoBarras, 13, 0, TipoCodigoBarras.Ean13, "CodEanGtin"),
            Campo(10, "Código do item (barras)", "ITEM_ESTOQUE_PUB", TipoCamposEtiqueta.CodigoBarras, 30, 0, TipoCodigoBarras.Code128, "ItemEstoquePub"),
        };

        /// <summary>
        /// Both constructors only pass through to BaseModulo, which owns the DbContext that every
        /// query in this class uses.
        /// </summary>
        public EtqEtiquetasModulo() : base()
        {
        }

        public EtqEtiquetasModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Builds one entry of CamposDisponiveis. Every entry points at table PEC_ITEM_ESTOQUE, and
        /// id is the value a layout field stores in ID_CAMPO and that CampoDoDado matches against.
        /// </summary>
        private static CamposEtiquetasModel Campo(int id, string nome, string campo, TipoCamposEtiqueta tipo, int tamanho, int decimais, TipoCodigoBarras barras, string propriedade)
        {
            return new CamposEtiquetasModel
            {
                IdCampo = id,
                Nome = nome,
                Tabela = "PEC_ITEM_ESTOQUE",
                Campo = campo,
                Tipo = tipo,
                Tamanho = tamanho,
                Decimais = decimais,
                TipoBarras = barras,
                PropertyName = propriedade
            };
        }

        #region Campos

        /// <summary>
        /// Returns a new list, so a caller adding or removing entries leaves CamposDisponiveis
        /// untouched. The CamposEtiquetasModel objects inside are the shared static ones, though,
        /// so changing their properties changes them for every later print.
        /// </summary>
        public List<CamposEtiquetasModel> ObterListaCampos()
        {
            return CamposDisponiveis.ToList();
        }

        #endregion

        #region ETQ_LAYOUT_CAPA

        /// <summary>
        /// Column aliases equal the EtqLayoutCapaModel property names, so rows map onto the model.
        /// The list read and the single-record read each append their own ORDER BY or WHERE.
        /// </summary>
        private const string SelectCapa = @"SELECT ID_LAYOUT IdLayout,
                                                   NOME Nome,
                                                   RESOLUCAO_ZEBRA ResolucaoZebra,
                                                   DTA_ALTERACAO DtaAlteracao,
                                                   USUARIO_ALTERACAO UsuarioAlteracao,
                                                   LARGURA_ROLO LarguraRolo,
                                                   MARGEM_ESQUERDA MargemEsquerda,
                                                   ESPACO_ETIQUETAS EspacoEtiquetas,
                                                   QTD_COLUNAS QtdColunas,
                                                   LARGURA_ETIQUETA LarguraEtiqueta,
                                                   ALTURA_ETIQUETA AlturaEtiqueta
                                              FROM ETQ_LAYOUT_CAPA";

        public List<EtqLayoutCapaModel> ObterListaEtqLayoutCapa(IDbTransaction transaction = null)
        {
            // Ordered by ID_LAYOUT, so layouts come back in number order.
            return DbContext.ObterLista<EtqLayoutCapaModel>(SelectCapa + " ORDER BY ID_LAYOUT", null, transaction);
        }

        /// <summary>
        /// Only IdLayout is read from the identifier. The callers here treat a null result as a
        /// missing layout.
        /// </summary>
        public EtqLayoutCapaModel ObterRegistroEtqLayoutCapa(EtqLayoutCapaBaseModel identificador, IDbTransaction transaction = null)
        {
            return DbContext.Obter<EtqLayoutCapaModel>(SelectCapa + " WHERE ID_LAYOUT = :IdLayout", new { identificador.IdLayout }, transaction);
        }

        public string CriaRegistroEtqLayoutCapa(EtqLayoutCapaModel registro, IDbTransaction transaction = null)
        {
            // The change date is set on the caller's object before the insert, so afterwards
            // registro holds the stored timestamp.
            registro.DtaAlteracao = DateTime.Now;
            string sql = @"INSERT INTO ETQ_LAYOUT_CAPA (ID_LAYOUT,
                                                        NOME,
                                                        RESOLUCAO_ZEBRA,
                                                        DTA_ALTERACAO,
                                                        USUARIO_ALTERACAO,
                                                        LARGURA_ROLO,
                                                        MARGEM_ESQUERDA,
                                                        ESPACO_ETIQUETAS,
                                                        QTD_COLUNAS,
                                                        LARGURA_ETIQUETA,
                                                        ALTURA_ETIQUETA)
                                                VALUES (:IdLayout,
                                                        :Nome,
                                                        :ResolucaoZebra,
                                                        :DtaAlteracao,
                                                        :UsuarioAlteracao,
                                                        :LarguraRolo,
                                                        :MargemEsquerda,
                                                        :EspacoEtiquetas,
                                                        :QtdColunas,
                                                        :LarguraEtiqueta,
                                                        :AlturaEtiqueta)";

            // Execute returns the affected row count. Zero or less gives the not-saved message
            // instead of an exception, and DuplicaRegistroEtqLayoutCapa discards this message.
            if (DbContext.Execute(sql, registro, transaction) <= 0)
            {
                return "Nenhum registro foi gravado";
            }
            return "Registro gravado com sucesso";
        }

        /// <summary>
        /// O registro é achado pelo IdLayout do identificador; a chave pode mudar.
        /// </summary>
        public string AlteraRegistroEtqLayoutCapa(EtqLayoutCapaModel registro, EtqLayoutCapaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // As in the insert, the timestamp is written onto the caller's object.
            registro.DtaAlteracao = DateTime.Now;
            string sql = @"UPDATE ETQ_LAYOUT_CAPA SET ID_LAYOUT = :IdLayout,
                                                      NOME = :Nome,
                                                      RESOLUCAO_ZEBRA = :ResolucaoZebra,
                                                      DTA_ALTERACAO = :DtaAlteracao,
                                                      USUARIO_ALTERACAO = :UsuarioAlteracao,
                                                      LARGURA_ROLO = :LarguraRolo,
                                                      MARGEM_ESQUERDA = :MargemEsquerda,
                                                      ESPACO_ETIQUETAS = :EspacoEtiquetas,
                                                      QTD_COLUNAS = :QtdColunas,
                                                      LARGURA_ETIQUETA = :LarguraEtiqueta,
                                                      ALTURA_ETIQUETA = :AlturaEtiqueta
                                                WHERE ID_LAYOUT = :OriginalIdLayout";

            // SET takes registro's values, while the WHERE clause binds OriginalIdLayout from
            // identificadorRegistro through the update model. Giving registro a new IdLayout
            // therefore moves the header row to that key.
            if (DbContext.Execute(sql, new EtqLayoutCapaUpdateModel(registro, identificadorRegistro), transaction) <= 0)
            {
                return "Nenhum registro foi atualizado";
            }
            return "Registro atualizado com sucesso";
        }

        /// <summary>
        /// Exclui o layout com os seus campos.
        /// </summary>
        public string ExcluiRegistroEtqLayoutCapa(int idLayout)
        {
            // Uses its own transaction rather than a caller's. The fields and then the header are
            // deleted and committed once, and any exception rolls both back before it is rethrown.
            IDbTransaction transaction = DbContext.IniciaTransacao();
            try
            {
                DbContext.Execute("DELETE FROM ETQ_LAYOUT_DADOS WHERE ID_LAYOUT = :IdLayout", new { IdLayout = idLayout }, transaction);
                // Only the header count decides the message. A number with fields but no header
                // still loses its fields and reports nothing deleted.
                int excluidos = DbContext.Execute("DELETE FROM ETQ_LAYOUT_CAPA WHERE ID_LAYOUT = :IdLayout", new { IdLayout = idLayout }, transaction);
                DbContext.FazCommit(transaction);

                return excluidos > 0 ? "Registro excluído com sucesso" : "Nenhum registro foi excluído";
            }
            catch
            {
                DbContext.FazRollback(transaction);
                throw;
            }
        }

        /// <summary>
        /// Copia o layout e os seus campos para um novo layout, de número seguinte ao maior
        /// existente, com o nome marcado como cópia.
        /// </summary>
        public string DuplicaRegistroEtqLayoutCapa(int idLayout)
        {
            // Everything from reading the source to writing the copy runs in one transaction, so
            // an exception leaves no half-copied layout behind.
            IDbTransaction transaction = DbContext.IniciaTransacao();
            try
            {
                EtqLayoutCapaModel capa = ObterRegistroEtqLayoutCapa(new EtqLayoutCapaBaseModel { IdLayout = idLayout }, transaction);
                if (capa == null)
                {
                    // Rolled back here because the catch only sees exceptions, and this path
                    // returns normally.
                    DbContext.FazRollback(transaction);
                    return "Layout não encontrado";
                }

                // The new number is the highest existing ID_LAYOUT plus one, or 1 when the table
                // is empty; for example, layouts 1, 2 and 7 give 8.
                int novoLayout = DbContext.ObterScalar<int>("SELECT COALESCE(MAX(ID_LAYOUT), 0) + 1 FROM ETQ_LAYOUT_CAPA", null, transaction);
                // Fields are read by the source number. Each copy keeps its IdDado and only takes
                // the new IdLayout below.
                List<EtqLayoutDadosModel> dados = ObterListaEtqLayoutDados(idLayout, transaction);

                capa.IdLayout = novoLayout;
                capa.Nome = NomeCopia(capa.Nome);
                CriaRegistroEtqLayoutCapa(capa, transaction);

                foreach (EtqLayoutDadosModel dado in dados)
                {
                    dado.IdLayout = novoLayout;
                    CriaRegistroEtqLayoutDados(dado, transaction);
                }

                DbContext.FazCommit(transaction);
                return $"Layout {idLayout} duplicado com sucesso no layout {novoLayout}";
            }
            catch
            {
                DbContext.FazRollback(transaction);
                throw;
            }
        }

        /// <summary>
        /// Nome da cópia, cortado nos 200 caracteres da coluna NOME.
        /// </summary>
        public static string NomeCopia(string nome)
        {
            // A null name becomes just the suffix. The result is cut to 200 characters, so a
            // 195-character name gives 203 characters and loses the last 3 characters of the
            // suffix.
            string copia = (nome ?? string.Empty) + " (cópia)";
            return copia.Length > 200 ? copia.Substring(0, 200) : copia;
        }

        #endregion

        #region ETQ_LAYOUT_DADOS

        /// <summary>
        /// Aliases match the EtqLayoutDadosModel properties. Reads filter by layout and, for a
        /// single record, also by ID_DADO.
        /// </summary>
        private const string SelectDados = @"SELECT ID_LAYOUT IdLayout,
                                                    ID_DADO IdDado,
                                                    POSICAO_X PosicaoX,
                                                    POSICAO_Y PosicaoY,
                                                    ID_CAMPO IdCampo,
                                                    TIPO_CAMPO TipoCampo,
                                                    NOME_CAMPO NomeCampo,
                                                    LARGURA Largura,
                                                    ALTURA Altura,
                                                    DECIMAIS Decimais,
                                                    SEPARAR_MILHAR SepararMilhar,
                                                    TIPO_CODIGO_BARRAS TipoCodigoBarras,
                                                    QTD_LINHAS QtdLinhas
                                               FROM ETQ_LAYOUT_DADOS";

        public List<EtqLayoutDadosModel> ObterListaEtqLayoutDados(int idLayout, IDbTransaction transaction = null)
        {
            // Ordered by ID_DADO. GerarZpl sorts by IdDado again, so the field order in the ZPL
            // does not depend on this ORDER BY.
            return DbContext.ObterLista<EtqLayoutDadosModel>(SelectDados + " WHERE ID_LAYOUT = :IdLayout ORDER BY ID_DADO", new { IdLayout = idLayout }, transaction);
        }

        public EtqLayoutDadosModel ObterRegistroEtqLayoutDados(EtqLayoutDadosBaseModel identificador, IDbTransaction transaction = null)
        {
            return DbContext.Obter<EtqLayoutDadosModel>(SelectDados + " WHERE ID_LAYOUT = :IdLayout AND ID_DADO = :IdDado", new { identificador.IdLayout, identificador.IdDado }, transaction);
        }

        public string CriaRegistroEtqLayoutDados(EtqLayoutDadosModel registro, IDbTransaction transaction = null)
        {
            string sql = @"INSERT INTO ETQ_LAYOUT_DADOS (ID_LAYOUT,
                                                         ID_DADO,
                                                         POSICAO_X,
                                                         POSICAO_Y,
                                                         ID_CAMPO,
                                                         TIPO_CAMPO,
                                                         NOME_CAMPO,
                                                         LARGURA,
                                                         ALTURA,
                                                         DECIMAIS,
                                                         SEPARAR_MILHAR,
                                                         TIPO_CODIGO_BARRAS,
                                                         QTD_LINHAS)
                                                 VALUES (:IdLayout,
                                                         :IdDado,
                                                         :PosicaoX,
                                                         :PosicaoY,
                                                         :IdCampo,
                                                         :TipoCampo,
                                                         :NomeCampo,
                                                         :Largura,
                                                         :Altura,
                                                         :Decimais,
                                                         :SepararMilhar,
                                                         :TipoCodigoBarras,
                                                         :QtdLinhas)";

            // Parameters come from ParametrosDados rather than from registro, so the enums and the
            // SepararMilhar character reach the database in the form the columns hold.
            if (DbContext.Execute(sql, ParametrosDados(registro), transaction) <= 0)
            {
                return "Nenhum registro foi gravado";
            }
            return "Registro gravado com sucesso";
        }

        public string AlteraRegistroEtqLayoutDados(EtqLayoutDadosModel registro, EtqLayoutDadosBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string sql = @"UPDATE ETQ_LAYOUT_DADOS SET ID_LAYOUT = :IdLayout,
                                                       ID_DADO = :IdDado,
                                                       POSICAO_X = :PosicaoX,
                                                       POSICAO_Y = :PosicaoY,
                                                       ID_CAMPO = :IdCampo,
                                                       TIPO_CAMPO = :TipoCampo,
                                                       NOME_CAMPO = :NomeCampo,
                                                       LARGURA = :Largura,
                                                       ALTURA = :Altura,
                                                       DECIMAIS = :Decimais,
                                                       SEPARAR_MILHAR = :SepararMilhar,
                                                       TIPO_CODIGO_BARRAS = :TipoCodigoBarras,
                                                       QTD_LINHAS = :QtdLinhas
                                                 WHERE ID_LAYOUT = :OriginalIdLayout
                                                   AND ID_DADO = :OriginalIdDado";

            // Uses the same conversions as ParametrosDados, plus OriginalIdLayout and
            // OriginalIdDado from identificadorRegistro for the WHERE clause. A field can
            // therefore be moved to another layout or number.
            EtqLayoutDadosUpdateModel update = new EtqLayoutDadosUpdateModel(registro, identificadorRegistro);
            var parametros = new
            {
                update.IdLayout,
                update.IdDado,
                update.PosicaoX,
                update.PosicaoY,
                update.IdCampo,
                TipoCampo = (int)update.TipoCampo,
                update.NomeCampo,
                update.Largura,
                update.Altura,
                update.Decimais,
                SepararMilhar = update.SepararMilhar?.ToString(),
                TipoCodigoBarras = (int)update.TipoCodigoBarras,
                update.QtdLinhas,
                update.OriginalIdLayout,
                update.OriginalIdDado
            };

            if (DbContext.Execute(sql, parametros, transaction) <= 0)
            {
                return "Nenhum registro foi atualizado";
            }
            return "Registro atualizado com sucesso";
        }

        public string ExcluiRegistroEtqLayoutDados(int idLayout, int idDado, IDbTransaction transaction = null)
        {
            string sql = "DELETE FROM ETQ_LAYOUT_DADOS WHERE ID_LAYOUT = :IdLayout AND ID_DADO = :IdDado";
            // Deletes one field. When a transaction is passed in, the delete joins the caller's
            // unit of work, and this method commits nothing itself.
            if (DbContext.Execute(sql, new { IdLayout = idLayout, IdDado = idDado }, transaction) <= 0)
            {
                return "Nenhum registro foi excluído";
            }
            return "Registro excluído com sucesso";
        }

        /// <summary>
        /// Enums as numbers and the one-character flag as text, as the columns hold them.
        /// </summary>
        private static object ParametrosDados(EtqLayoutDadosModel registro)
        {
            // Enums are cast to int, and the char? SepararMilhar becomes a one-character string,
            // or null when unset; for example, 'S' is sent as "S".
            return new
            {
                registro.IdLayout,
                registro.IdDado,
                registro.PosicaoX,
                registro.PosicaoY,
                registro.IdCampo,
                TipoCampo = (int)registro.TipoCampo,
                registro.NomeCampo,
                registro.Largura,
                registro.Altura,
                registro.Decimais,
                SepararMilhar = registro.SepararMilhar?.ToString(),
                TipoCodigoBarras = (int)registro.TipoCodigoBarras,
                registro.QtdLinhas
            };
        }

        #endregion

        #region Impressão

        /// <summary>
        /// ZPL do layout com valores de exemplo: o texto fixo como cadastrado, os campos de texto
        /// com o nome do campo, os números com 1234,5 e os códigos de barras com um código válido.
        /// </summary>
        public string GerarImpressaoLayoutTeste(int idLayout)
        {
            // Throws when the layout is missing. An empty field list is passed on to GerarZpl as
            // it is.
            EtqLayoutCapaModel capa = ObterLayoutObrigatorio(idLayout);
            List<EtqLayoutDadosModel> dados = ObterListaEtqLayoutDados(idLayout);

            return GerarZpl(capa, dados, dado => ValorExemplo(dado));
        }

        /// <summary>
        /// ZPL do layout com os dados do cadastro do item de estoque.
        /// </summary>
        public string GerarImpressaoItemEstoque(int idLayout, int idItemEstoque)
        {
            EtqLayoutCapaModel capa = ObterLayoutObrigatorio(idLayout);
            List<EtqLayoutDadosModel> dados = ObterListaEtqLayoutDados(idLayout);

            // The select list is built from CamposDisponiveis as "COLUMN Alias". Distinct drops
            // the second "ITEM_ESTOQUE_PUB ItemEstoquePub", which fields 1 and 10 share and which
            // would otherwise repeat the alias. Only the static column names are interpolated; the
            // item number is bound as a parameter.
            string colunas = string.Join(", ", CamposDisponiveis.Select(c => c.Campo + " " + c.PropertyName).Distinct());
            string sql = $@"SELECT {colunas}
                              FROM PEC_ITEM_ESTOQUE
                             WHERE ITEM_ESTOQUE = :ItemEstoque
                             ORDER BY EMPRESA";

            // The item can have one row per company, and ORDER BY EMPRESA with FirstOrDefault
            // takes the row with the lowest EMPRESA. No row at all gives a BeltaroException rather
            // than an empty label.
            IDictionary<string, object> item = DbContext.ToListDictionary(sql, new { ItemEstoque = idItemEstoque }).FirstOrDefault();
            if (item == null)
            {
                throw new ExceptionManager.BeltaroException($"Item de estoque {idItemEstoque} não encontrado.");
            }

            return GerarZpl(capa, dados, dado => ValorItem(dado, item));
        }

        /// <summary>
        /// Imagem PNG da etiqueta, feita pelo serviço Labelary a partir do ZPL, na resolução e no
        /// tamanho (mm) do layout.
        /// </summary>
        public Stream GerarPreviewImpressao(int idLayout, string zpl)
        {
            EtqLayoutCapaModel capa = ObterLayoutObrigatorio(idLayout);
            // The environment variable is read on every call, so a new value takes effect on the
            // next preview. When the variable is unset, the default address is used.
            string url = UrlPreview(capa, Environment.GetEnvironmentVariable(VariavelUrlPreview) ?? UrlPreviewPadrao);

            using (HttpClient client = new HttpClient())
            {
                // Asks for a PNG. The ZPL is sent as the raw request body, and a null ZPL is sent
                // as an empty body.
                client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("image/png"));
                using (StringContent content = new StringContent(zpl ?? string.Empty, Encoding.UTF8, "application/x-www-form-urlencoded"))
                {
                    // Blocks on the async calls, so the calling thread waits for the service to
                    // answer.
                    HttpResponseMessage resposta = client.PostAsync(url, content).GetAwaiter().GetResult();
                    if (!resposta.IsSuccessStatusCode)
                    {
                        // The service's error body goes into the exception text, so the message
                        // shows why the preview failed.
                        string erro = resposta.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                        throw new ExceptionManager.BeltaroException($"Não foi possível gerar a visualização da etiqueta: {erro}");
                    }

                    // The image is copied into memory and rewound to position 0. The caller can
                    // then read it from the start after the client and content are disposed, and
                    // the caller owns the returned stream.
                    MemoryStream imagem = new MemoryStream();
                    resposta.Content.ReadAsStreamAsync().GetAwaiter().GetResult().CopyTo(imagem);
                    imagem.Position = 0;
                    return imagem;
                }
            }
        }

        /// <summary>
        /// Endereço do Labelary: densidade em pontos por mm (a resolução do layout é em dpi, 203
        /// quando não informada) e o tamanho da etiqueta em polegadas.
        /// </summary>
        public static string UrlPreview(EtqLayoutCapaModel capa, string baseUrl)
        {
            // Example: at 203 dpi with one column, a 50 x 30 mm label gives 8dpmm and 50/25.4 =
            // 1.97 by 30/25.4 = 1.18 inches. Math.Round on decimals rounds halves to even.
            int dpmm = PontosPorMm(capa.ResolucaoZebra);
            decimal larguraPol = Math.Round(capa.LarguraEtiqueta / 25.4m, 2);
            decimal alturaPol = Math.Round(capa.AlturaEtiqueta / 25.4m, 2);
            if (capa.QtdColunas > 1)
            {
                // With several columns the preview covers the whole row. A 2 mm margin, 2 columns
                // of 50 mm and a 3 mm gap give 2 + 100 + 3 = 105 mm, or 4.13 inches, while the
                // height stays that of one label.
                larguraPol = Math.Round((capa.MargemEsquerda + capa.QtdColunas * capa.LarguraEtiqueta + (capa.QtdColunas - 1) * capa.EspacoEtiquetas) / 25.4m, 2);
            }

            // InvariantCulture keeps a decimal point in the sizes whatever the server culture is.
            // TrimEnd avoids a double slash when the base address ends in '/'.
            return string.Format(CultureInfo.InvariantCulture, "{0}/v1/printers/{1}dpmm/labels/{2}x{3}/0/",
                baseUrl.TrimEnd('/'), dpmm, larguraPol, alturaPol);
        }

        /// <summary>
        /// dpi da impressora Zebra em pontos por mm: 152 dpi = 6, 203 = 8, 300 = 12, 600 = 24.
        /// </summary>
        public static int PontosPorMm(int resolucaoDpi)
        {
            // A zero or negative resolution falls back to 203 dpi. Dots per mm are then rounded,
            // and the nearest supported density is chosen. For example, 300 dpi gives 11.81, so
            // 12, and 1200 dpi gives 47, so 24. At 254 dpi the value is 10, equally near 8 and 12,
            // and the stable OrderBy keeps the first of the two, 8.
            int dpi = resolucaoDpi > 0 ? resolucaoDpi : 203;
            int dpmm = (int)Math.Round(dpi / 25.4m, MidpointRounding.AwayFromZero);
            int[] suportados = { 6, 8, 12, 24 };
            return suportados.OrderBy(s => Math.Abs(s - dpmm)).First();
        }

        /// <summary>
        /// Monta o ZPL de uma fileira de etiquetas: os campos do layout repetidos em cada coluna
        /// do rolo, deslocados pela margem esquerda, largura da etiqueta e espaço entre etiquetas
        /// (em mm, convertidos em pontos pela resolução).
        /// </summary>
        public static string GerarZpl(EtqLayoutCapaModel capa, List<EtqLayoutDadosModel> dados, Func<EtqLayoutDadosModel, string> valor)
        {
            int dpmm = PontosPorMm(capa.ResolucaoZebra);
            // A non-positive column count prints a single column.
            int colunas = capa.QtdColunas > 0 ? capa.QtdColunas : 1;
            var etiqueta = new DadosConsolidadosEtiqueta { Dados = new List<DadosConsolidadosDadosEtiquetas>() };

            for (int coluna = 0; coluna < colunas; coluna++)
            {
                // Column offset in dots. With a 2 mm margin, a 50 mm label, a 3 mm gap and 8 dpmm,
                // column 0 starts at 16 and column 1 at (2 + 53) × 8 = 440. PosicaoX is added to
                // this unconverted, and PosicaoY is the same in every column.
                int deslocamento = (int)Math.Round((capa.MargemEsquerda + coluna * (capa.LarguraEtiqueta + capa.EspacoEtiquetas)) * dpmm);

                // Fields go in IdDado order in every column, so every column of the row is part of
                // one label and one ZPL output.
                foreach (EtqLayoutDadosModel dado in dados.OrderBy(d => d.IdDado))
                {
                    // Before ImpressaoZebra receives them, a null value becomes empty text, a
                    // non-positive width becomes int.MaxValue and a non-positive line count
                    // becomes 1.
                    etiqueta.Dados.Add(new DadosConsolidadosDadosEtiquetas
                    {
                        PosicaoX = dado.PosicaoX + deslocamento,
                        PosicaoY = dado.PosicaoY,
                        Texto = valor(dado) ?? string.Empty,
                        LinhaLargura = dado.Largura > 0 ? dado.Largura : int.MaxValue,
                        LinhaAltura = dado.Altura,
                        LinhaQtd = dado.QtdLinhas > 0 ? dado.QtdLinhas : 1,
                        TipoDado = dado.TipoCampo,
                        TipoBarras = dado.TipoCodigoBarras
                    });
                }
            }

            // One consolidated label holding the fields of every column is handed to
            // ImpressaoZebra, whose GerarImpressao returns the text.
            return new ImpressaoZebra { Etiquetas = new List<DadosConsolidadosEtiqueta> { etiqueta } }.GerarImpressao();
        }

        /// <summary>
        /// Número com as casas decimais do campo do layout (ou do campo do cadastro) e, quando
        /// SepararMilhar é 'S', com separador de milhar, no formato brasileiro.
        /// </summary>
        public static string FormataNumero(decimal numero, int? decimais, char? separarMilhar)
        {
            int casas = decimais.GetValueOrDefault(0);
            // 'S' picks "N", with a thousand separator; anything else, null included, picks "F".
            // With 2 places in pt-BR, 1234.5 becomes 1.234,50 or 1234,50. A null decimais means 0
            // places.
            string formato = (separarMilhar == 'S' ? "N" : "F") + casas.ToString(CultureInfo.InvariantCulture);
            return numero.ToString(formato, new CultureInfo("pt-BR"));
        }

        /// <summary>
        /// Shared by the three printing methods, so a missing layout ends in a BeltaroException
        /// instead of a null header.
        /// </summary>
        private EtqLayoutCapaModel ObterLayoutObrigatorio(int idLayout)
        {
            EtqLayoutCapaModel capa = ObterRegistroEtqLayoutCapa(new EtqLayoutCapaBaseModel { IdLayout = idLayout });
            if (capa == null)
            {
                throw new ExceptionManager.BeltaroException($"Layout de etiqueta {idLayout} não encontrado.");
            }
            return capa;
        }

        private static CamposEtiquetasModel CampoDoDado(EtqLayoutDadosModel dado)
        {
            // Returns null when the stored ID_CAMPO is not in CamposDisponiveis; both value
            // functions handle that case.
            return CamposDisponiveis.FirstOrDefault(c => c.IdCampo == dado.IdCampo);
        }

        /// <summary>
        /// Fixed text prints as stored. Numbers print 1234.5 with the layout field's decimals,
        /// falling back to the catalog field's decimals and then to 0. Bar codes get a sample
        /// chosen by their type. Any other type shows the catalog field name, or NomeCampo when the
        /// field is unknown.
        /// </summary>
        public static string ValorExemplo(EtqLayoutDadosModel dado)
        {
            CamposEtiquetasModel campo = CampoDoDado(dado);
            switch (dado.TipoCampo)
            {
                case TipoCamposEtiqueta.TextoFixo:
                    return dado.NomeCampo;
                case TipoCamposEtiqueta.NumeroCadastro:
                    return FormataNumero(1234.5m, dado.Decimais ?? campo?.Decimais, dado.SepararMilhar);
                case TipoCamposEtiqueta.CodigoBarras:
                    return dado.TipoCodigoBarras == TipoCodigoBarras.Ean13 ? "7891234567895" : "123456789";
                default:
                    return campo?.Nome ?? dado.NomeCampo;
            }
        }

        public static string ValorItem(EtqLayoutDadosModel dado, IDictionary<string, object> item)
        {
            // Fixed text needs no item data, so it is returned before the catalog lookup and
            // prints even when IdCampo matches no catalog field.
            if (dado.TipoCampo == TipoCamposEtiqueta.TextoFixo)
            {
                return dado.NomeCampo;
            }

            CamposEtiquetasModel campo = CampoDoDado(dado);
            if (campo == null)
            {
                return string.Empty;
            }

            // The key is compared ignoring case, so the value is found whatever case the alias
            // comes back in. A missing key yields a default pair whose Value is null, which prints
            // as empty, the same as a database NULL.
            object valor = item.FirstOrDefault(kv => string.Equals(kv.Key, campo.PropertyName, StringComparison.OrdinalIgnoreCase)).Value;
            if (valor == null || valor is DBNull)
            {
                return string.Empty;
            }

            if (dado.TipoCampo == TipoCamposEtiqueta.NumeroCadastro)
            {
                // Converted with InvariantCulture, then formatted in pt-BR; for example, 1234.5
                // with 2 decimals and separator 'S' prints 1.234,50.
                return FormataNumero(Convert.ToDecimal(valor, CultureInfo.InvariantCulture), dado.Decimais ?? campo.Decimais, dado.SepararMilhar);
            }

            // Text and bar code fields both take this path and are printed trimmed.
            return Convert.ToString(valor, CultureInfo.InvariantCulture)?.Trim();
        }

        #endregion
    }
}
