/*
 * Builds one update object for a visit report from the edited body and the key the record had
 * before. The constructor stores the old company, Revenda and report number in the Original
 * properties and copies every other property from the edited model, so the old and new keys travel
 * side by side.
 */
namespace MelveLin.DTO.Models.Oficina;

public class OfiRelatorioVisitaUpdateModel : OfiRelatorioVisitaCrudModel
{
    public int OriginalEmpresa { get; set; }
    public int OriginalRevenda { get; set; }
    public int OriginalNroRelatorio { get; set; }

    /// <summary>
    /// Both arguments must be non-null, since a null one throws NullReferenceException on its first
    /// read. A property added to the crud model stays at its default here unless it is also
    /// assigned in this constructor.
    /// </summary>
    public OfiRelatorioVisitaUpdateModel(OfiRelatorioVisitaCrudModel registroBase, OfiRelatorioVisitaBaseModel registroOriginal)
    {
        OriginalEmpresa = registroOriginal.Empresa;
        Empresa = registroBase.Empresa;
        OriginalRevenda = registroOriginal.Revenda;
        Revenda = registroBase.Revenda;
        // Example: renumbering report 5 as 6 gives OriginalNroRelatorio 5 and NroRelatorio 6.
        OriginalNroRelatorio = registroOriginal.NroRelatorio;
        NroRelatorio = registroBase.NroRelatorio;
        // From here on only registroBase is read; the original key contributes nothing beyond the
        // three Original values.
        NroOs = registroBase.NroOs;
        DtaEmissao = registroBase.DtaEmissao;
        Chassi = registroBase.Chassi;
        Cliente = registroBase.Cliente;
        Mecanico = registroBase.Mecanico;
        Kilometragem = registroBase.Kilometragem;
        LocalInspecao = registroBase.LocalInspecao;
        DesDefeitos = registroBase.DesDefeitos;
        DesServicos = registroBase.DesServicos;
        DtaInicio = registroBase.DtaInicio;
        DtaTermino = registroBase.DtaTermino;
        HoraPlanejada = registroBase.HoraPlanejada;
        HoraTrabalhada = registroBase.HoraTrabalhada;
        HoraDeslocamento = registroBase.HoraDeslocamento;
        KmInicial = registroBase.KmInicial;
        KmFinal = registroBase.KmFinal;
        Distancia = registroBase.Distancia;
        AprCliente = registroBase.AprCliente;
        Municipio = registroBase.Municipio;
        ContatoCliente = registroBase.ContatoCliente;
        MarcaMotor = registroBase.MarcaMotor;
        ModeloMotor = registroBase.ModeloMotor;
        SerieMotor = registroBase.SerieMotor;
        KmMotor = registroBase.KmMotor;
        DtaAprovacao = registroBase.DtaAprovacao;
        UsuAprovacao = registroBase.UsuAprovacao;
        DesPendencia = registroBase.DesPendencia;
        DtaEnvio = registroBase.DtaEnvio;
        DtaRecebimento = registroBase.DtaRecebimento;
        RetiradaLeituraMatris = registroBase.RetiradaLeituraMatris;
        ObsLeituraMatris = registroBase.ObsLeituraMatris;
        InterpretadoLeituraMatris = registroBase.InterpretadoLeituraMatris;
        DetalheLeituraMatris = registroBase.DetalheLeituraMatris;
        EnviaLeituraMatrisCliente = registroBase.EnviaLeituraMatrisCliente;
        ObsEnvioLeitura = registroBase.ObsEnvioLeitura;
        AnaliseOleo = registroBase.AnaliseOleo;
        DetalheAnaliseOleo = registroBase.DetalheAnaliseOleo;
    }
}
