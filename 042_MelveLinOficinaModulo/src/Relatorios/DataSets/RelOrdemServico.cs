/*
 * Holds the three tables of one report as a strongly typed DataSet. Each table class declares its
 * columns in its constructor and overrides the row factory, so the rows it creates are of a
 * matching row class. That row class's properties read and write the columns by name. The
 * constructor builds the tables once and registers them, and the get-only properties hand out the
 * same instances held in Tables. Row properties translate between DBNull in the cells and null in
 * C#, so callers read and fill rows without checking DBNull themselves.
 */
using System;
using System.Data;

namespace MelveLin.Oficina.Relatorios.DataSets
{
    /// <summary>
    /// Typed data set of the RelOrdemServico report (OfiOrdemServicoModulo.GeraRelatorio). Its three tables carry one column
    /// per property of the model each receives through GerenciadorDataSet.Insere, which copies values by property name:
    /// DadosGeral (OfiRelatorioOrdemServicoModel), DadosOrdemServico (OfiOrdemServicoItemResponse) and
    /// DadosTotalizadores (OfiOrdemServicoTotalizadorResponse).
    /// </summary>
    public class RelOrdemServico : DataSet
    {
        /// <summary>
        /// These are get-only and assigned only in the constructor, so each always refers to the
        /// table that Tables holds under the same name. Filling rows through a property fills the
        /// data set.
        /// </summary>
        public DadosGeralDataTable DadosGeral { get; }
        public DadosOrdemServicoDataTable DadosOrdemServico { get; }
        public DadosTotalizadoresDataTable DadosTotalizadores { get; }

        public RelOrdemServico()
        {
            DataSetName = "RelOrdemServico";
            DadosGeral = new DadosGeralDataTable();
            // Tables.Add makes the table belong to this set and throws DuplicateNameException if a
            // table of that name is already present. Add order fixes the positions: Tables[0] is
            // DadosGeral, Tables[1] DadosOrdemServico and Tables[2] DadosTotalizadores.
            Tables.Add(DadosGeral);
            DadosOrdemServico = new DadosOrdemServicoDataTable();
            Tables.Add(DadosOrdemServico);
            DadosTotalizadores = new DadosTotalizadoresDataTable();
            Tables.Add(DadosTotalizadores);
        }

        /// <summary>
        /// Table DadosGeral: the columns of OfiRelatorioOrdemServicoModel.
        /// </summary>
        public class DadosGeralDataTable : DataTable
        {
            /// <summary>
            /// base("DadosGeral") sets TableName, the key by which Tables["DadosGeral"] finds this
            /// table. Columns added without a default start as DBNull in every new row.
            /// </summary>
            public DadosGeralDataTable() : base("DadosGeral")
            {
                // These column names are the exact strings each DadosGeralRow accessor indexes by.
                // Renaming one side only makes that accessor throw ArgumentException, because the
                // row then has no column of that name.
                Columns.Add("NomeEmpresa", typeof(string));
                Columns.Add("RazaoSocial", typeof(string));
                Columns.Add("Titulo", typeof(string));
                Columns.Add("NomeUsuario", typeof(string));
            }

            /// <summary>
            /// Reports DadosGeralRow to the DataTable base as the row class of this table. It must
            /// name the same class that NewRowFromBuilder builds.
            /// </summary>
            protected override Type GetRowType() => typeof(DadosGeralRow);

            /// <summary>
            /// DataTable.NewRow calls this factory, so NewRow() here returns a DadosGeralRow that
            /// can be cast to reach the typed properties. The row stays detached until Rows.Add
            /// puts it into the table.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new DadosGeralRow(builder);
        }

        /// <summary>
        /// Typed view over one DadosGeral row. It stores nothing itself; every property goes
        /// through the DataRow indexer to the underlying cell.
        /// </summary>
        public class DadosGeralRow : DataRow
        {
            /// <summary>
            /// Internal, so code outside this assembly cannot construct rows and gets them only
            /// through NewRow on the table.
            /// </summary>
            internal DadosGeralRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// The getter maps a DBNull cell to null, and the setter maps null back to
            /// DBNull.Value. For example, setting NomeEmpresa to null stores DBNull.Value and reads
            /// back as null, while setting "X" stores and returns "X".
            /// </summary>
            public string NomeEmpresa { get => this["NomeEmpresa"] is DBNull ? null : (string)this["NomeEmpresa"]; set => this["NomeEmpresa"] = (object)value ?? DBNull.Value; }
            public string RazaoSocial { get => this["RazaoSocial"] is DBNull ? null : (string)this["RazaoSocial"]; set => this["RazaoSocial"] = (object)value ?? DBNull.Value; }
            public string Titulo { get => this["Titulo"] is DBNull ? null : (string)this["Titulo"]; set => this["Titulo"] = (object)value ?? DBNull.Value; }
            public string NomeUsuario { get => this["NomeUsuario"] is DBNull ? null : (string)this["NomeUsuario"]; set => this["NomeUsuario"] = (object)value ?? DBNull.Value; }
        }

        /// <summary>
        /// Table DadosOrdemServico: the columns of OfiOrdemServicoItemResponse.
        /// </summary>
        public class DadosOrdemServicoDataTable : DataTable
        {
            /// <summary>
            /// Each column type here fixes the cast in the matching DadosOrdemServicoRow getter,
            /// which unboxes to that exact type or its nullable form. A column's type and its
            /// property's type must always change together.
            /// </summary>
            public DadosOrdemServicoDataTable() : base("DadosOrdemServico")
            {
                Columns.Add("CodigoEmpresa", typeof(int));
                Columns.Add("CodigoRevenda", typeof(int));
                Columns.Add("PossuiContrato", typeof(string));
                Columns.Add("NumeroOS", typeof(int));
                Columns.Add("SituacaoOS", typeof(int));
                Columns.Add("SituacaoLancamento", typeof(string));
                // DataFinalFranquia and the DataVencimento columns are typed DateTime.
                // DataEmissao, DataEncerramento and the Datafinal columns further down are string
                // and carry dates only as the text they are given.
                Columns.Add("DataFinalFranquia", typeof(DateTime));
                Columns.Add("Kilometragem", typeof(int));
                // CodigoContato is the only long column. Its getter unboxes as long?, so declaring
                // the column as int would make every read of a filled cell throw
                // InvalidCastException.
                Columns.Add("CodigoContato", typeof(long));
                Columns.Add("Placa", typeof(string));
                Columns.Add("Chassi", typeof(string));
                Columns.Add("CodigoClienteEmissaoNF", typeof(int));
                Columns.Add("CodigoSeguradora", typeof(int));
                Columns.Add("CodigoClienteFaturamento", typeof(int));
                Columns.Add("CodigoDepartamento", typeof(int));
                Columns.Add("CodigoPoliticaPreco", typeof(int));
                Columns.Add("CodigoCliente", typeof(int));
                Columns.Add("CodigoClienteEmissaoNFServicos", typeof(int));
                Columns.Add("CodigoClienteFaturamentoServicos", typeof(int));
                Columns.Add("NomeCliente", typeof(string));
                // ServicoExterno is text, while ServicoInterno, ServicoGarantia and ServicoRevisao
                // are int. All of the Situacao columns beside them are text.
                Columns.Add("SituacaoServicoExterno", typeof(string));
                Columns.Add("ServicoExterno", typeof(string));
                Columns.Add("SituacaoServicoInterno", typeof(string));
                Columns.Add("ServicoInterno", typeof(int));
                Columns.Add("SituacaoServicoGarantia", typeof(string));
                Columns.Add("ServicoGarantia", typeof(int));
                Columns.Add("SituacaoServicoRevisao", typeof(string));
                Columns.Add("ServicoRevisao", typeof(int));
                // The Valor columns are decimal, which keeps money amounts exact. SubTotal and
                // TotalLiquido have no column expression, so nothing here derives them from the
                // parts; each holds only what is stored into it.
                Columns.Add("ValorFranquiaSeguro", typeof(decimal));
                Columns.Add("ValorDescontoFranquiaSeguro", typeof(decimal));
                Columns.Add("ValorFranquiaSeguroComDesconto", typeof(decimal));
                Columns.Add("ValorExterno", typeof(decimal));
                Columns.Add("ValorExternoPecas", typeof(decimal));
                Columns.Add("ValorExternoServicos", typeof(decimal));
                Columns.Add("ValorInterno", typeof(decimal));
                Columns.Add("ValorInternoPecas", typeof(decimal));
                Columns.Add("ValorInternoServicos", typeof(decimal));
                Columns.Add("ValorRevisao", typeof(decimal));
                Columns.Add("ValorRevisaoPecas", typeof(decimal));
                Columns.Add("ValorRevisaoServicos", typeof(decimal));
                Columns.Add("ValorGarantia", typeof(decimal));
                Columns.Add("ValorGarantiaPecas", typeof(decimal));
                Columns.Add("ValorGarantiaServicos", typeof(decimal));
                Columns.Add("ValorTotalPecas", typeof(decimal));
                Columns.Add("ValorTotalServicos", typeof(decimal));
                Columns.Add("SubTotal", typeof(decimal));
                Columns.Add("TotalLiquido", typeof(decimal));
                Columns.Add("Dias", typeof(int));
                Columns.Add("DescricaoCategoria", typeof(string));
                Columns.Add("DataVencimentoOSServicoExterno", typeof(DateTime));
                Columns.Add("NomeLoginUsuarioAutorizanteExterno", typeof(string));
                Columns.Add("DataVencimentoOSServicoInterno", typeof(DateTime));
                Columns.Add("NomeLoginUsuarioAutorizanteInterno", typeof(string));
                Columns.Add("DataVencimentoOSServicoGarantia", typeof(DateTime));
                Columns.Add("NomeLoginUsuarioAutorizanteGarantia", typeof(string));
                Columns.Add("DataVencimentoOSServicoRevisaoServico", typeof(DateTime));
                Columns.Add("NomeLoginUsuarioAutorizanteRevisaoServico", typeof(string));
                Columns.Add("DataVencimentoOSServicoPMSScania", typeof(DateTime));
                Columns.Add("NomeLoginUsuarioAutorizantePMSScania", typeof(string));
                Columns.Add("DescricaoModeloVeiculo", typeof(string));
                Columns.Add("MarcaVeiculo", typeof(string));
                // Holds a single char, so a filled cell is exactly one character and reads back
                // through char?.
                Columns.Add("AgregaDesagrega", typeof(char));
                Columns.Add("DataEmissao", typeof(string));
                Columns.Add("DataEncerramento", typeof(string));
                Columns.Add("DatafinalServicoExterno", typeof(string));
                Columns.Add("DatafinalServicoInterno", typeof(string));
                Columns.Add("DatafinalServicoGarantia", typeof(string));
                Columns.Add("DataFinalServicoRevisao", typeof(string));
            }

            protected override Type GetRowType() => typeof(DadosOrdemServicoRow);

            /// <summary>
            /// Every NewRow on this table passes through this factory and yields a
            /// DadosOrdemServicoRow whose properties cover every column added above.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new DadosOrdemServicoRow(builder);
        }

        public class DadosOrdemServicoRow : DataRow
        {
            internal DadosOrdemServicoRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// CodigoEmpresa and CodigoRevenda are the only non-nullable accessors; their getters
            /// cast straight to int. On a fresh row the cell holds DBNull, so reading either before
            /// storing a value throws InvalidCastException.
            /// </summary>
            public int CodigoEmpresa { get => (int)this["CodigoEmpresa"]; set => this["CodigoEmpresa"] = value; }
            public int CodigoRevenda { get => (int)this["CodigoRevenda"]; set => this["CodigoRevenda"] = value; }
            public string PossuiContrato { get => this["PossuiContrato"] is DBNull ? null : (string)this["PossuiContrato"]; set => this["PossuiContrato"] = (object)value ?? DBNull.Value; }
            /// <summary>
            /// Nullable value properties work because boxing a null int? yields a null reference,
            /// which makes (object)value ?? DBNull.Value store DBNull. Boxing 42 instead yields a
            /// boxed int, which the getter unboxes back to 42 through (int?).
            /// </summary>
            public int? NumeroOS { get => this["NumeroOS"] is DBNull ? null : (int?)this["NumeroOS"]; set => this["NumeroOS"] = (object)value ?? DBNull.Value; }
            public int? SituacaoOS { get => this["SituacaoOS"] is DBNull ? null : (int?)this["SituacaoOS"]; set => this["SituacaoOS"] = (object)value ?? DBNull.Value; }
            public string SituacaoLancamento { get => this["SituacaoLancamento"] is DBNull ? null : (string)this["SituacaoLancamento"]; set => this["SituacaoLancamento"] = (object)value ?? DBNull.Value; }
            /// <summary>
            /// A null DateTime? is stored as DBNull and read back as null. A missing date therefore
            /// stays distinct from DateTime.MinValue.
            /// </summary>
            public DateTime? DataFinalFranquia { get => this["DataFinalFranquia"] is DBNull ? null : (DateTime?)this["DataFinalFranquia"]; set => this["DataFinalFranquia"] = (object)value ?? DBNull.Value; }
            public int? Kilometragem { get => this["Kilometragem"] is DBNull ? null : (int?)this["Kilometragem"]; set => this["Kilometragem"] = (object)value ?? DBNull.Value; }
            public long? CodigoContato { get => this["CodigoContato"] is DBNull ? null : (long?)this["CodigoContato"]; set => this["CodigoContato"] = (object)value ?? DBNull.Value; }
            public string Placa { get => this["Placa"] is DBNull ? null : (string)this["Placa"]; set => this["Placa"] = (object)value ?? DBNull.Value; }
            public string Chassi { get => this["Chassi"] is DBNull ? null : (string)this["Chassi"]; set => this["Chassi"] = (object)value ?? DBNull.Value; }
            public int? CodigoClienteEmissaoNF { get => this["CodigoClienteEmissaoNF"] is DBNull ? null : (int?)this["CodigoClienteEmissaoNF"]; set => this["CodigoClienteEmissaoNF"] = (object)value ?? DBNull.Value; }
            public int? CodigoSeguradora { get => this["CodigoSeguradora"] is DBNull ? null : (int?)this["CodigoSeguradora"]; set => this["CodigoSeguradora"] = (object)value ?? DBNull.Value; }
            public int? CodigoClienteFaturamento { get => this["CodigoClienteFaturamento"] is DBNull ? null : (int?)this["CodigoClienteFaturamento"]; set => this["CodigoClienteFaturamento"] = (object)value ?? DBNull.Value; }
            public int? CodigoDepartamento { get => this["CodigoDepartamento"] is DBNull ? null : (int?)this["CodigoDepartamento"]; set => this["CodigoDepartamento"] = (object)value ?? DBNull.Value; }
            public int? CodigoPoliticaPreco { get => this["CodigoPoliticaPreco"] is DBNull ? null : (int?)this["CodigoPoliticaPreco"]; set => this["CodigoPoliticaPreco"] = (object)value ?? DBNull.Value; }
            public int? CodigoCliente { get => this["CodigoCliente"] is DBNull ? null : (int?)this["CodigoCliente"]; set => this["CodigoCliente"] = (object)value ?? DBNull.Value; }
            public int? CodigoClienteEmissaoNFServicos { get => this["CodigoClienteEmissaoNFServicos"] is DBNull ? null : (int?)this["CodigoClienteEmissaoNFServicos"]; set => this["CodigoClienteEmissaoNFServicos"] = (object)value ?? DBNull.Value; }
            public int? CodigoClienteFaturamentoServicos { get => this["CodigoClienteFaturamentoServicos"] is DBNull ? null : (int?)this["CodigoClienteFaturamentoServicos"]; set => this["CodigoClienteFaturamentoServicos"] = (object)value ?? DBNull.Value; }
            public string NomeCliente { get => this["NomeCliente"] is DBNull ? null : (string)this["NomeCliente"]; set => this["NomeCliente"] = (object)value ?? DBNull.Value; }
            public string SituacaoServicoExterno { get => this["SituacaoServicoExterno"] is DBNull ? null : (string)this["SituacaoServicoExterno"]; set => this["SituacaoServicoExterno"] = (object)value ?? DBNull.Value; }
            public string ServicoExterno { get => this["ServicoExterno"] is DBNull ? null : (string)this["ServicoExterno"]; set => this["ServicoExterno"] = (object)value ?? DBNull.Value; }
            public string SituacaoServicoInterno { get => this["SituacaoServicoInterno"] is DBNull ? null : (string)this["SituacaoServicoInterno"]; set => this["SituacaoServicoInterno"] = (object)value ?? DBNull.Value; }
            public int? ServicoInterno { get => this["ServicoInterno"] is DBNull ? null : (int?)this["ServicoInterno"]; set => this["ServicoInterno"] = (object)value ?? DBNull.Value; }
            public string SituacaoServicoGarantia { get => this["SituacaoServicoGarantia"] is DBNull ? null : (string)this["SituacaoServicoGarantia"]; set => this["SituacaoServicoGarantia"] = (object)value ?? DBNull.Value; }
            public int? ServicoGarantia { get => this["ServicoGarantia"] is DBNull ? null : (int?)this["ServicoGarantia"]; set => this["ServicoGarantia"] = (object)value ?? DBNull.Value; }
            public string SituacaoServicoRevisao { get => this["SituacaoServicoRevisao"] is DBNull ? null : (string)this["SituacaoServicoRevisao"]; set => this["SituacaoServicoRevisao"] = (object)value ?? DBNull.Value; }
            public int? ServicoRevisao { get => this["ServicoRevisao"] is DBNull ? null : (int?)this["ServicoRevisao"]; set => this["ServicoRevisao"] = (object)value ?? DBNull.Value; }
            /// <summary>
            /// ValorDescontoFranquiaSeguro and ValorFranquiaSeguroComDesconto are separate cells.
            /// Setting the first does not update the second, so each must be written on its own.
            /// </summary>
            public decimal? ValorFranquiaSeguro { get => this["ValorFranquiaSeguro"] is DBNull ? null : (decimal?)this["ValorFranquiaSeguro"]; set => this["ValorFranquiaSeguro"] = (object)value ?? DBNull.Value; }
            public decimal? ValorDescontoFranquiaSeguro { get => this["ValorDescontoFranquiaSeguro"] is DBNull ? null : (decimal?)this["ValorDescontoFranquiaSeguro"]; set => this["ValorDescontoFranquiaSeguro"] = (object)value ?? DBNull.Value; }
            public decimal? ValorFranquiaSeguroComDesconto { get => this["ValorFranquiaSeguroComDesconto"] is DBNull ? null : (decimal?)this["ValorFranquiaSeguroComDesconto"]; set => this["ValorFranquiaSeguroComDesconto"] = (object)value ?? DBNull.Value; }
            public decimal? ValorExterno { get => this["ValorExterno"] is DBNull ? null : (decimal?)this["ValorExterno"]; set => this["ValorExterno"] = (object)value ?? DBNull.Value; }
            public decimal? ValorExternoPecas { get => this["ValorExternoPecas"] is DBNull ? null : (decimal?)this["ValorExternoPecas"]; set => this["ValorExternoPecas"] = (object)value ?? DBNull.Value; }
            public decimal? ValorExternoServicos { get => this["ValorExternoServicos"] is DBNull ? null : (decimal?)this["ValorExternoServicos"]; set => this["ValorExternoServicos"] = (object)value ?? DBNull.Value; }
            public decimal? ValorInterno { get => this["ValorInterno"] is DBNull ? null : (decimal?)this["ValorInterno"]; set => this["ValorInterno"] = (object)value ?? DBNull.Value; }
            public decimal? ValorInternoPecas { get => this["ValorInternoPecas"] is DBNull ? null : (decimal?)this["ValorInternoPecas"]; set => this["ValorInternoPecas"] = (object)value ?? DBNull.Value; }
            public decimal? ValorInternoServicos { get => this["ValorInternoServicos"] is DBNull ? null : (decimal?)this["ValorInternoServicos"]; set => this["ValorInternoServicos"] = (object)value ?? DBNull.Value; }
            public decimal? ValorRevisao { get => this["ValorRevisao"] is DBNull ? null : (decimal?)this["ValorRevisao"]; set => this["ValorRevisao"] = (object)value ?? DBNull.Value; }
            public decimal? ValorRevisaoPecas { get => this["ValorRevisaoPecas"] is DBNull ? null : (decimal?)this["ValorRevisaoPecas"]; set => this["ValorRevisaoPecas"] = (object)value ?? DBNull.Value; }
            public decimal? ValorRevisaoServicos { get => this["ValorRevisaoServicos"] is DBNull ? null : (decimal?)this["ValorRevisaoServicos"]; set => this["ValorRevisaoServicos"] = (object)value ?? DBNull.Value; }
            public decimal? ValorGarantia { get => this["ValorGarantia"] is DBNull ? null : (decimal?)this["ValorGarantia"]; set => this["ValorGarantia"] = (object)value ?? DBNull.Value; }
            public decimal? ValorGarantiaPecas { get => this["ValorGarantiaPecas"] is DBNull ? null : (decimal?)this["ValorGarantiaPecas"]; set => this["ValorGarantiaPecas"] = (object)value ?? DBNull.Value; }
            public decimal? ValorGarantiaServicos { get => this["ValorGarantiaServicos"] is DBNull ? null : (decimal?)this["ValorGarantiaServicos"]; set => this["ValorGarantiaServicos"] = (object)value ?? DBNull.Value; }
            public decimal? ValorTotalPecas { get => this["ValorTotalPecas"] is DBNull ? null : (decimal?)this["ValorTotalPecas"]; set => this["ValorTotalPecas"] = (object)value ?? DBNull.Value; }
            public decimal? ValorTotalServicos { get => this["ValorTotalServicos"] is DBNull ? null : (decimal?)this["ValorTotalServicos"]; set => this["ValorTotalServicos"] = (object)value ?? DBNull.Value; }
            public decimal? SubTotal { get => this["SubTotal"] is DBNull ? null : (decimal?)this["SubTotal"]; set => this["SubTotal"] = (object)value ?? DBNull.Value; }
            public decimal? TotalLiquido { get => this["TotalLiquido"] is DBNull ? null : (decimal?)this["TotalLiquido"]; set => this["TotalLiquido"] = (object)value ?? DBNull.Value; }
            public int? Dias { get => this["Dias"] is DBNull ? null : (int?)this["Dias"]; set => this["Dias"] = (object)value ?? DBNull.Value; }
            public string DescricaoCategoria { get => this["DescricaoCategoria"] is DBNull ? null : (string)this["DescricaoCategoria"]; set => this["DescricaoCategoria"] = (object)value ?? DBNull.Value; }
            /// <summary>
            /// The DataVencimento and NomeLoginUsuarioAutorizante properties come in pairs for
            /// Externo, Interno, Garantia, RevisaoServico and PMSScania. Each cell is independent,
            /// so one member of a pair can be null while the other holds a value.
            /// </summary>
            public DateTime? DataVencimentoOSServicoExterno { get => this["DataVencimentoOSServicoExterno"] is DBNull ? null : (DateTime?)this["DataVencimentoOSServicoExterno"]; set => this["DataVencimentoOSServicoExterno"] = (object)value ?? DBNull.Value; }
            public string NomeLoginUsuarioAutorizanteExterno { get => this["NomeLoginUsuarioAutorizanteExterno"] is DBNull ? null : (string)this["NomeLoginUsuarioAutorizanteExterno"]; set => this["NomeLoginUsuarioAutorizanteExterno"] = (object)value ?? DBNull.Value; }
            public DateTime? DataVencimentoOSServicoInterno { get => this["DataVencimentoOSServicoInterno"] is DBNull ? null : (DateTime?)this["DataVencimentoOSServicoInterno"]; set => this["DataVencimentoOSServicoInterno"] = (object)value ?? DBNull.Value; }
            public string NomeLoginUsuarioAutorizanteInterno { get => this["NomeLoginUsuarioAutorizanteInterno"] is DBNull ? null : (string)this["NomeLoginUsuarioAutorizanteInterno"]; set => this["NomeLoginUsuarioAutorizanteInterno"] = (object)value ?? DBNull.Value; }
            public DateTime? DataVencimentoOSServicoGarantia { get => this["DataVencimentoOSServicoGarantia"] is DBNull ? null : (DateTime?)this["DataVencimentoOSServicoGarantia"]; set => this["DataVencimentoOSServicoGarantia"] = (object)value ?? DBNull.Value; }
            public string NomeLoginUsuarioAutorizanteGarantia { get => this["NomeLoginUsuarioAutorizanteGarantia"] is DBNull ? null : (string)this["NomeLoginUsuarioAutorizanteGarantia"]; set => this["NomeLoginUsuarioAutorizanteGarantia"] = (object)value ?? DBNull.Value; }
            public DateTime? DataVencimentoOSServicoRevisaoServico { get => this["DataVencimentoOSServicoRevisaoServico"] is DBNull ? null : (DateTime?)this["DataVencimentoOSServicoRevisaoServico"]; set => this["DataVencimentoOSServicoRevisaoServico"] = (object)value ?? DBNull.Value; }
            public string NomeLoginUsuarioAutorizanteRevisaoServico { get => this["NomeLoginUsuarioAutorizanteRevisaoServico"] is DBNull ? null : (string)this["NomeLoginUsuarioAutorizanteRevisaoServico"]; set => this["NomeLoginUsuarioAutorizanteRevisaoServico"] = (object)value ?? DBNull.Value; }
            public DateTime? DataVencimentoOSServicoPMSScania { get => this["DataVencimentoOSServicoPMSScania"] is DBNull ? null : (DateTime?)this["DataVencimentoOSServicoPMSScania"]; set => this["DataVencimentoOSServicoPMSScania"] = (object)value ?? DBNull.Value; }
            public string NomeLoginUsuarioAutorizantePMSScania { get => this["NomeLoginUsuarioAutorizantePMSScania"] is DBNull ? null : (string)this["NomeLoginUsuarioAutorizantePMSScania"]; set => this["NomeLoginUsuarioAutorizantePMSScania"] = (object)value ?? DBNull.Value; }
            public string DescricaoModeloVeiculo { get => this["DescricaoModeloVeiculo"] is DBNull ? null : (string)this["DescricaoModeloVeiculo"]; set => this["DescricaoModeloVeiculo"] = (object)value ?? DBNull.Value; }
            public string MarcaVeiculo { get => this["MarcaVeiculo"] is DBNull ? null : (string)this["MarcaVeiculo"]; set => this["MarcaVeiculo"] = (object)value ?? DBNull.Value; }
            /// <summary>
            /// The (char?) unbox only succeeds because the column was declared typeof(char). Any
            /// other column type would make reads of a filled cell throw InvalidCastException.
            /// </summary>
            public char? AgregaDesagrega { get => this["AgregaDesagrega"] is DBNull ? null : (char?)this["AgregaDesagrega"]; set => this["AgregaDesagrega"] = (object)value ?? DBNull.Value; }
            /// <summary>
            /// These date properties are plain strings, read and written as-is with no parsing or
            /// formatting.
            /// </summary>
            public string DataEmissao { get => this["DataEmissao"] is DBNull ? null : (string)this["DataEmissao"]; set => this["DataEmissao"] = (object)value ?? DBNull.Value; }
            public string DataEncerramento { get => this["DataEncerramento"] is DBNull ? null : (string)this["DataEncerramento"]; set => this["DataEncerramento"] = (object)value ?? DBNull.Value; }
            public string DatafinalServicoExterno { get => this["DatafinalServicoExterno"] is DBNull ? null : (string)this["DatafinalServicoExterno"]; set => this["DatafinalServicoExterno"] = (object)value ?? DBNull.Value; }
            public string DatafinalServicoInterno { get => this["DatafinalServicoInterno"] is DBNull ? null : (string)this["DatafinalServicoInterno"]; set => this["DatafinalServicoInterno"] = (object)value ?? DBNull.Value; }
            public string DatafinalServicoGarantia { get => this["DatafinalServicoGarantia"] is DBNull ? null : (string)this["DatafinalServicoGarantia"]; set => this["DatafinalServicoGarantia"] = (object)value ?? DBNull.Value; }
            public string DataFinalServicoRevisao { get => this["DataFinalServicoRevisao"] is DBNull ? null : (string)this["DataFinalServicoRevisao"]; set => this["DataFinalServicoRevisao"] = (object)value ?? DBNull.Value; }
        }

        /// <summary>
        /// Table DadosTotalizadores: the columns of OfiOrdemServicoTotalizadorResponse.
        /// </summary>
        public class DadosTotalizadoresDataTable : DataTable
        {
            /// <summary>
            /// The totals table uses its own column names, such as ValorTotalExternoServico in the
            /// singular beside ValorTotalInternoServicos in the plural. Names must be matched
            /// exactly as written here, not copied from DadosOrdemServico.
            /// </summary>
            public DadosTotalizadoresDataTable() : base("DadosTotalizadores")
            {
                // QuantidadeRegistros and MediaDias are text columns whose setters take string. A
                // count of 12 is therefore stored as "12", and no numeric formatting or arithmetic
                // happens in this table.
                Columns.Add("QuantidadeRegistros", typeof(string));
                Columns.Add("MediaDias", typeof(string));
                Columns.Add("ValorTotalExterno", typeof(decimal));
                Columns.Add("ValorTotalExternoPecas", typeof(decimal));
                Columns.Add("ValorTotalExternoServico", typeof(decimal));
                Columns.Add("ValorTotalInterno", typeof(decimal));
                Columns.Add("ValorTotalInternoPecas", typeof(decimal));
                Columns.Add("ValorTotalInternoServicos", typeof(decimal));
                Columns.Add("ValorTotalGarantia", typeof(decimal));
                Columns.Add("ValorTotalGarantiaPecas", typeof(decimal));
                Columns.Add("ValorTotalGarantiaServicos", typeof(decimal));
                Columns.Add("ValorTotalRevisao", typeof(decimal));
                Columns.Add("ValorTotalRevisaoPecas", typeof(decimal));
                Columns.Add("ValorTotalRevisaoServicos", typeof(decimal));
                Columns.Add("ValorTotalPecas", typeof(decimal));
                Columns.Add("ValorTotalServicos", typeof(decimal));
                Columns.Add("SubTotal", typeof(decimal));
                // No column here has an expression, so ValorTotalDescontoFranquia and
                // ValorTotalLiquido are not computed from SubTotal. Each must be filled on its
                // own.
                Columns.Add("ValorTotalDescontoFranquia", typeof(decimal));
                Columns.Add("ValorTotalLiquido", typeof(decimal));
                // The Aberto and Faturado pairs split the Externo, Interno, Garantia and Revisao
                // amounts. Nothing here checks that a pair adds up to the matching ValorTotal
                // column.
                Columns.Add("ValorExternoAberto", typeof(decimal));
                Columns.Add("ValorExternoFaturado", typeof(decimal));
                Columns.Add("ValorInternoAberto", typeof(decimal));
                Columns.Add("ValorInternoFaturado", typeof(decimal));
                Columns.Add("ValorGarantiaAberto", typeof(decimal));
                Columns.Add("ValorGarantiaFaturado", typeof(decimal));
                Columns.Add("ValorRevisaoAberto", typeof(decimal));
                Columns.Add("ValorRevisaoFaturado", typeof(decimal));
            }

            protected override Type GetRowType() => typeof(DadosTotalizadoresRow);

            /// <summary>
            /// NewRow on this table returns a DadosTotalizadoresRow through this factory, matching
            /// the type that GetRowType reports.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new DadosTotalizadoresRow(builder);
        }

        /// <summary>
        /// Unlike DadosOrdemServicoRow, this row class has no non-nullable property. Every accessor
        /// returns null on a fresh row instead of throwing.
        /// </summary>
        public class DadosTotalizadoresRow : DataRow
        {
            internal DadosTotalizadoresRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// The string is cast to object before ?? because string and DBNull share no type other
            /// than object. Without that cast the expression would not compile.
            /// </summary>
            public string QuantidadeRegistros { get => this["QuantidadeRegistros"] is DBNull ? null : (string)this["QuantidadeRegistros"]; set => this["QuantidadeRegistros"] = (object)value ?? DBNull.Value; }
            public string MediaDias { get => this["MediaDias"] is DBNull ? null : (string)this["MediaDias"]; set => this["MediaDias"] = (object)value ?? DBNull.Value; }
            public decimal? ValorTotalExterno { get => this["ValorTotalExterno"] is DBNull ? null : (decimal?)this["ValorTotalExterno"]; set => this["ValorTotalExterno"] = (object)value ?? DBNull.Value; }
            public decimal? ValorTotalExternoPecas { get => this["ValorTotalExternoPecas"] is DBNull ? null : (decimal?)this["ValorTotalExternoPecas"]; set => this["ValorTotalExternoPecas"] = (object)value ?? DBNull.Value; }
            public decimal? ValorTotalExternoServico { get => this["ValorTotalExternoServico"] is DBNull ? null : (decimal?)this["ValorTotalExternoServico"]; set => this["ValorTotalExternoServico"] = (object)value ?? DBNull.Value; }
            public decimal? ValorTotalInterno { get => this["ValorTotalInterno"] is DBNull ? null : (decimal?)this["ValorTotalInterno"]; set => this["ValorTotalInterno"] = (object)value ?? DBNull.Value; }
            public decimal? ValorTotalInternoPecas { get => this["ValorTotalInternoPecas"] is DBNull ? null : (decimal?)this["ValorTotalInternoPecas"]; set => this["ValorTotalInternoPecas"] = (object)value ?? DBNull.Value; }
            public decimal? ValorTotalInternoServicos { get => this["ValorTotalInternoServicos"] is DBNull ? null : (decimal?)this["ValorTotalInternoServicos"]; set => this["ValorTotalInternoServicos"] = (object)value ?? DBNull.Value; }
            public decimal? ValorTotalGarantia { get => this["ValorTotalGarantia"] is DBNull ? null : (decimal?)this["ValorTotalGarantia"]; set => this["ValorTotalGarantia"] = (object)value ?? DBNull.Value; }
            public decimal? ValorTotalGarantiaPecas { get => this["ValorTotalGarantiaPecas"] is DBNull ? null : (decimal?)this["ValorTotalGarantiaPecas"]; set => this["ValorTotalGarantiaPecas"] = (object)value ?? DBNull.Value; }
            public decimal? ValorTotalGarantiaServicos { get => this["ValorTotalGarantiaServicos"] is DBNull ? null : (decimal?)this["ValorTotalGarantiaServicos"]; set => this["ValorTotalGarantiaServicos"] = (object)value ?? DBNull.Value; }
            public decimal? ValorTotalRevisao { get => this["ValorTotalRevisao"] is DBNull ? null : (decimal?)this["ValorTotalRevisao"]; set => this["ValorTotalRevisao"] = (object)value ?? DBNull.Value; }
            public decimal? ValorTotalRevisaoPecas { get => this["ValorTotalRevisaoPecas"] is DBNull ? null : (decimal?)this["ValorTotalRevisaoPecas"]; set => this["ValorTotalRevisaoPecas"] = (object)value ?? DBNull.Value; }
            public decimal? ValorTotalRevisaoServicos { get => this["ValorTotalRevisaoServicos"] is DBNull ? null : (decimal?)this["ValorTotalRevisaoServicos"]; set => this["ValorTotalRevisaoServicos"] = (object)value ?? DBNull.Value; }
            public decimal? ValorTotalPecas { get => this["ValorTotalPecas"] is DBNull ? null : (decimal?)this["ValorTotalPecas"]; set => this["ValorTotalPecas"] = (object)value ?? DBNull.Value; }
            public decimal? ValorTotalServicos { get => this["ValorTotalServicos"] is DBNull ? null : (decimal?)this["ValorTotalServicos"]; set => this["ValorTotalServicos"] = (object)value ?? DBNull.Value; }
            public decimal? SubTotal { get => this["SubTotal"] is DBNull ? null : (decimal?)this["SubTotal"]; set => this["SubTotal"] = (object)value ?? DBNull.Value; }
            public decimal? ValorTotalDescontoFranquia { get => this["ValorTotalDescontoFranquia"] is DBNull ? null : (decimal?)this["ValorTotalDescontoFranquia"]; set => this["ValorTotalDescontoFranquia"] = (object)value ?? DBNull.Value; }
            /// <summary>
            /// Reading ValorTotalLiquido on a row where only SubTotal was set returns null, not a
            /// derived amount, because each property reads its own cell only.
            /// </summary>
            public decimal? ValorTotalLiquido { get => this["ValorTotalLiquido"] is DBNull ? null : (decimal?)this["ValorTotalLiquido"]; set => this["ValorTotalLiquido"] = (object)value ?? DBNull.Value; }
            public decimal? ValorExternoAberto { get => this["ValorExternoAberto"] is DBNull ? null : (decimal?)this["ValorExternoAberto"]; set => this["ValorExternoAberto"] = (object)value ?? DBNull.Value; }
            public decimal? ValorExternoFaturado { get => this["ValorExternoFaturado"] is DBNull ? null : (decimal?)this["ValorExternoFaturado"]; set => this["ValorExternoFaturado"] = (object)value ?? DBNull.Value; }
            public decimal? ValorInternoAberto { get => this["ValorInternoAberto"] is DBNull ? null : (decimal?)this["ValorInternoAberto"]; set => this["ValorInternoAberto"] = (object)value ?? DBNull.Value; }
            public decimal? ValorInternoFaturado { get => this["ValorInternoFaturado"] is DBNull ? null : (decimal?)this["ValorInternoFaturado"]; set => this["ValorInternoFaturado"] = (object)value ?? DBNull.Value; }
            public decimal? ValorGarantiaAberto { get => this["ValorGarantiaAberto"] is DBNull ? null : (decimal?)this["ValorGarantiaAberto"]; set => this["ValorGarantiaAberto"] = (object)value ?? DBNull.Value; }
            public decimal? ValorGarantiaFaturado { get => this["ValorGarantiaFaturado"] is DBNull ? null : (decimal?)this["ValorGarantiaFaturado"]; set => this["ValorGarantiaFaturado"] = (object)value ?? DBNull.Value; }
            public decimal? ValorRevisaoAberto { get => this["ValorRevisaoAberto"] is DBNull ? null : (decimal?)this["ValorRevisaoAberto"]; set => this["ValorRevisaoAberto"] = (object)value ?? DBNull.Value; }
            /// <summary>
            /// Every setter writes through the DataRow indexer, so assigning a property raises the
            /// table's ColumnChanging and ColumnChanged events just like a direct indexer write.
            /// For example, setting ValorRevisaoFaturado to 10.50m stores a boxed decimal, and
            /// setting it back to null replaces that with DBNull.Value.
            /// </summary>
            public decimal? ValorRevisaoFaturado { get => this["ValorRevisaoFaturado"] is DBNull ? null : (decimal?)this["ValorRevisaoFaturado"]; set => this["ValorRevisaoFaturado"] = (object)value ?? DBNull.Value; }
        }
    }
}
