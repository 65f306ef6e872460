using System;

namespace MelveLin.Utils.Excel
{
    /// <summary>
    /// A range of cells (1-based rows and columns) to merge into one.
    /// </summary>
    public class ExcelMergeCellClass
    {
        public int FirstRow { get; set; }
        public int LastRow { get; set; }
        public int FirstCol { get; set; }
        public int LastCol { get; set; }
    }

    /// <summary>
    /// One cell to write: row and column (1-based), its value, the style it takes and, when merge is
    /// set, the range it is merged into. The range is copied, because the callers move one
    /// ExcelMergeCellClass from row to row after each cell.
    /// </summary>
    public class InformacaoPlanilha
    {
        public int Linha { get; set; }
        public int Coluna { get; set; }
        public object Valor { get; set; }
        public ExcelStyle Estilo { get; set; }
        public string Formato { get; set; }
        public bool Negrito { get; set; }
        public bool Merge { get; set; }
        public ExcelMergeCellClass Mesclada { get; set; }
        public bool IsCellCopiable { get; set; }
        public bool SuppressErrorIgnoredNumberStored { get; set; }

        public InformacaoPlanilha(int linha, int coluna, object valor, ExcelMergeCellClass merge = null)
        {
            Linha = linha;
            Coluna = coluna;
            Valor = valor;
            Merge = merge != null;
            Mesclada = Copia(merge);
        }

        /// <summary>An empty text writes the number; any other text is written as text.</summary>
        public InformacaoPlanilha(int linha, int coluna, string texto, double numero)
            : this(linha, coluna, string.IsNullOrEmpty(texto) ? numero : texto)
        {
        }

        public InformacaoPlanilha(int linha, int coluna, DateTime? valor, string formato)
            : this(linha, coluna, valor)
        {
            Formato = formato;
        }

        public InformacaoPlanilha(int linha, int coluna, object valor, bool negrito)
            : this(linha, coluna, valor)
        {
            Negrito = negrito;
        }

        public InformacaoPlanilha(int linha, int coluna, ExcelStyle estiloCelula, object valor = null, bool merge = false,
                                  ExcelMergeCellClass Mesclada = null, bool isCellCopiable = false,
                                  bool suppressErrorIgnoredNumberStored = false)
            : this(linha, coluna, valor)
        {
            Estilo = estiloCelula;
            Merge = merge && Mesclada != null;
            this.Mesclada = Merge ? Copia(Mesclada) : null;
            IsCellCopiable = isCellCopiable;
            SuppressErrorIgnoredNumberStored = suppressErrorIgnoredNumberStored;
        }

        public InformacaoPlanilha(int linha, int coluna, ExcelStyle estiloCelula, string labelCabecalho, bool merge,
                                  ExcelMergeCellClass Mesclada = null)
            : this(linha, coluna, estiloCelula, (object)labelCabecalho, merge, Mesclada)
        {
        }

        public InformacaoPlanilha(int linha, int coluna, ExcelStyle estiloCelula, object valor, string formato)
            : this(linha, coluna, estiloCelula, valor)
        {
            Formato = formato;
        }

        private static ExcelMergeCellClass Copia(ExcelMergeCellClass m) =>
            m == null ? null : new ExcelMergeCellClass { FirstRow = m.FirstRow, LastRow = m.LastRow, FirstCol = m.FirstCol, LastCol = m.LastCol };
    }

    /// <summary>A sheet: its tab name and its cells.</summary>
    public class PlanilhaModel
    {
        public string NomePlanilha { get; set; }
        public List<InformacaoPlanilha> Celulas { get; set; }

        public PlanilhaModel(string NomeAba, List<InformacaoPlanilha> Celulas)
        {
            NomePlanilha = NomeAba;
            this.Celulas = Celulas ?? new List<InformacaoPlanilha>();
        }
    }

    /// <summary>A workbook to write: the file format and its one sheet.</summary>
    public class PlanilhaExcel
    {
        public ExcelFileExtension FileExtension { get; set; }
        public PlanilhaModel Model { get; set; }

        public PlanilhaExcel(ExcelFileExtension FileExtension = ExcelFileExtension.XLSX, PlanilhaModel model = null)
        {
            this.FileExtension = FileExtension;
            Model = model ?? new PlanilhaModel("Plan1", null);
        }
    }
}
