/*
 * Models the test-drive report as a three-level tree: a top node, then a list of second-level
 * nodes, each with its own list of third-level nodes. There are two parallel sets of types. The
 * Dados types hold every counter as an int, while the plain types keep the Realizado, FaturadoCom
 * and FaturadoSem counters as strings. DadosSqlTestDriveResult is a flat row carrying the int
 * counters plus code and name pairs for EmpresaRevenda, Familia and UsuarioVendedor.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios
{
    /// <summary>
    /// Root of the tree: Nivel1 is the top node, and each SubNiveis entry holds one second-level
    /// node with its third-level children.
    /// </summary>
    public class TestDriveResult
    {
        public TestDriveNivelResult Nivel1 { get; set; }
        public List<TestDriveSubNiveisResult> SubNiveis{ get; set; }
    }

    /// <summary>
    /// Same shape as TestDriveResult, but built from the all-int counter types.
    /// </summary>
    public class DadosTestDriveResult
    {
        public DadosTestDriveNivelResult Nivel1 { get; set; }
        public List<DadosTestDriveSubNiveisResult> SubNiveis { get; set; }
    }

    /// <summary>
    /// Nivel2 is the node itself and Nivel3 lists its children; the tree goes no deeper than this.
    /// </summary>
    public class TestDriveSubNiveisResult
    {
        public TestDriveNivelResult Nivel2 { get; set; }
        public List<TestDriveNivelResult> Nivel3 { get; set; }
    }

    public class DadosTestDriveSubNiveisResult
    {
        public DadosTestDriveNivelResult Nivel2 { get; set; }
        public List<DadosTestDriveNivelResult> Nivel3 { get; set; }
    }

    /// <summary>
    /// A tree node: IdNivel and DesNivel name the node, and the inherited counters carry its
    /// figures.
    /// </summary>
    public class TestDriveNivelResult : TestDriveItemResult
    {
        public string IdNivel { get; set; }
        public string DesNivel { get; set; }
    }

    public class DadosTestDriveNivelResult : DadosTestDriveItemResult
    {
        public string IdNivel { get; set; }
        public string DesNivel{ get; set; }
    }

    /// <summary>
    /// Flat row that adds string codes and names for company-dealer, family and seller to the int
    /// counters.
    /// </summary>
    public class DadosSqlTestDriveResult : DadosTestDriveItemResult
    {
        public string EmpresaRevenda { get; set; }
        public string EmpresaRevendaNome { get; set; }
        public string Familia { get; set; }
        public string DesFamilia { get; set; }
        public string UsuarioVendedor { get; set; }
        public string VendedorNome { get; set; }
    }

    /// <summary>
    /// Counters come in three groups of five (Recepcao, Prospeccao and unprefixed), followed by six
    /// more. Property names match DadosTestDriveItemResult one for one, but the Realizado,
    /// FaturadoCom and FaturadoSem counters of each group are strings here.
    /// </summary>
    public class TestDriveItemResult
    {
        public int QtdFichasRecepcao { get; set; }
        public int QtdRecepcaoPassagem { get; set; }
        public string QtdRecepcaoRealizado { get; set; }
        public string QtdRecepcaoFaturadoCom { get; set; }
        public string QtdRecepcaoFaturadoSem { get; set; }
        public int QtdFichasProspeccao { get; set; }
        public int QtdProspeccaoPassagem { get; set; }
        public string QtdProspeccaoRealizado { get; set; }
        public string QtdProspeccaoFaturadoCom { get; set; }
        public string QtdProspeccaoFaturadoSem { get; set; }
        public int QtdFichas { get; set; }
        public int QtdPassagem { get; set; }
        public string QtdRealizado { get; set; }
        public string QtdFaturadoCom { get; set; }
        public string QtdFaturadoSem { get; set; }
        public int QtdVeiInd { get; set; }
        public int QtdConVei { get; set; }
        public int QtdPosVei { get; set; }
        public int QtdRecCli { get; set; }
        public int QtdRecusaTestDrive { get; set; }
        public int QtdNaoInformado { get; set; }
    }

    /// <summary>
    /// All-int twin of TestDriveItemResult. Copying by name into that class needs a conversion for
    /// the nine counters that are strings there.
    /// </summary>
    public class DadosTestDriveItemResult
    {
        public int QtdFichasRecepcao { get; set; }
        public int QtdRecepcaoPassagem { get; set; }
        public int QtdRecepcaoRealizado { get; set; }
        public int QtdRecepcaoFaturadoCom { get; set; }
        public int QtdRecepcaoFaturadoSem { get; set; }
        public int QtdFichasProspeccao { get; set; }
        public int QtdProspeccaoPassagem { get; set; }
        public int QtdProspeccaoRealizado { get; set; }
        public int QtdProspeccaoFaturadoCom { get; set; }
        public int QtdProspeccaoFaturadoSem { get; set; }
        public int QtdFichas { get; set; }
        public int QtdPassagem { get; set; }
        public int QtdRealizado { get; set; }
        public int QtdFaturadoCom { get; set; }
        public int QtdFaturadoSem { get; set; }
        public int QtdVeiInd { get; set; }
        public int QtdConVei { get; set; }
        public int QtdPosVei { get; set; }
        public int QtdRecCli { get; set; }
        public int QtdRecusaTestDrive { get; set; }
        public int QtdNaoInformado { get; set; }
    }
}
