/*
 * Carries one individual's record through an update or a company-scoped request.
 * FatPessoaFisicaUpdateModel's constructor merges two inputs: all new values from a full
 * FatPessoaFisicaModel, plus the prior Cliente taken from a FatPessoaFisicaBaseModel.
 * FatPessoaFisicaEstruturaUpdateModel holds exactly those two inputs side by side, so its two
 * properties can be passed directly as the constructor's two arguments.
 * FatPessoaFisicaRequestModel wraps a single record with Empresa and Revenda values.
 */
namespace MelveLin.DTO.Models.Faturamento;

/// <summary>
/// Is a FatPessoaFisicaModel that also remembers the Cliente value the record had before the
/// change. Declaring only a two-argument constructor removes the implicit parameterless one, so an
/// instance can only be built from a new record and an original identifier.
/// </summary>
public class FatPessoaFisicaUpdateModel : FatPessoaFisicaModel
{
    /// <summary>
    /// Holds the Cliente value from before the update, so code using this model can see both the
    /// old and the new value. For example, renumbering Cliente from 100 to 200 gives
    /// OriginalCliente 100 and Cliente 200.
    /// </summary>
    public int OriginalCliente { get; set; }

    /// <summary>
    /// Both arguments must be non-null, since their members are read with no checks. Every other
    /// assignment reads from registroBase; registroOriginal contributes only Cliente.
    /// </summary>
    public FatPessoaFisicaUpdateModel(FatPessoaFisicaModel registroBase, FatPessoaFisicaBaseModel registroOriginal)
    {
        OriginalCliente = registroOriginal.Cliente;
        // Comes from the new data, not from registroOriginal, so it may differ from
        // OriginalCliente when the identifier itself is being changed.
        Cliente = registroBase.Cliente;
        TipoviaConjuge = registroBase.TipoviaConjuge;
        Cpf = registroBase.Cpf;
        Contador = registroBase.Contador;
        Identidade = registroBase.Identidade;
        InscricaoEstadual = registroBase.InscricaoEstadual;
        OrgaoExpedidorId = registroBase.OrgaoExpedidorId;
        Sexo = registroBase.Sexo;
        Nacionalidade = registroBase.Nacionalidade;
        NomeMae = registroBase.NomeMae;
        NomePai = registroBase.NomePai;
        EstadoCivil = registroBase.EstadoCivil;
        DtaCasamento = registroBase.DtaCasamento;
        QtdDependentes = registroBase.QtdDependentes;
        TipoResidencia = registroBase.TipoResidencia;
        TempoResidencia = registroBase.TempoResidencia;
        ValAluguelPrestacao = registroBase.ValAluguelPrestacao;
        ValRendaMensal = registroBase.ValRendaMensal;
        DiaRenda = registroBase.DiaRenda;
        ValRendaConjuge = registroBase.ValRendaConjuge;
        DiaRendaConjuge = registroBase.DiaRendaConjuge;
        ValRendaOutra = registroBase.ValRendaOutra;
        DiaRendaOutra = registroBase.DiaRendaOutra;
        FonteRendaOutra = registroBase.FonteRendaOutra;
        EmpregoAtual = registroBase.EmpregoAtual;
        DtaAdmissao = registroBase.DtaAdmissao;
        Profissao = registroBase.Profissao;
        Cargo = registroBase.Cargo;
        DddComercial = registroBase.DddComercial;
        TelefoneComercial = registroBase.TelefoneComercial;
        CpfConjuge = registroBase.CpfConjuge;
        NomeConjuge = registroBase.NomeConjuge;
        DtaNascimentoConjuge = registroBase.DtaNascimentoConjuge;
        NacionalidadeConjuge = registroBase.NacionalidadeConjuge;
        IdentidadeConjuge = registroBase.IdentidadeConjuge;
        IdentidadeConjugeExpedidor = registroBase.IdentidadeConjugeExpedidor;
        NomeMaeConjuge = registroBase.NomeMaeConjuge;
        NomePaiConjuge = registroBase.NomePaiConjuge;
        LogradouroComercialConjuge = registroBase.LogradouroComercialConjuge;
        ComplementoComercialConjuge = registroBase.ComplementoComercialConjuge;
        BairroComercialConjuge = registroBase.BairroComercialConjuge;
        CidadeComercialConjuge = registroBase.CidadeComercialConjuge;
        UfComercialConjuge = registroBase.UfComercialConjuge;
        DddComercialConjuge = registroBase.DddComercialConjuge;
        TelefoneComercialConjuge = registroBase.TelefoneComercialConjuge;
        RamalComercialConjuge = registroBase.RamalComercialConjuge;
        DddCelularConjuge = registroBase.DddCelularConjuge;
        CelularConjuge = registroBase.CelularConjuge;
        EmpresaConjuge = registroBase.EmpresaConjuge;
        CargoConjuge = registroBase.CargoConjuge;
        ProfissaoConjuge = registroBase.ProfissaoConjuge;
        OutrasRendasConjuge = registroBase.OutrasRendasConjuge;
        ValCotasSociedade = registroBase.ValCotasSociedade;
        DtaNascimento = registroBase.DtaNascimento;
        Passatempo = registroBase.Passatempo;
        Clube = registroBase.Clube;
        TratamentoPessoa = registroBase.TratamentoPessoa;
        CarteiraHabilitacao = registroBase.CarteiraHabilitacao;
        RamoAtividade = registroBase.RamoAtividade;
        SubRamoAtividade = registroBase.SubRamoAtividade;
        FormacaoAcademica = registroBase.FormacaoAcademica;
        CarteiraHabilitacaoConj = registroBase.CarteiraHabilitacaoConj;
        Ocupacao = registroBase.Ocupacao;
        RamalComercial = registroBase.RamalComercial;
        CarteiraHabilitacaoValidade = registroBase.CarteiraHabilitacaoValidade;
        InscricaoMunicipal = registroBase.InscricaoMunicipal;
        LogradouroEmpregoAtual = registroBase.LogradouroEmpregoAtual;
        EmpregoAnterior = registroBase.EmpregoAnterior;
        LogradouroEmpregoAnterior = registroBase.LogradouroEmpregoAnterior;
        Emprego2Anterior = registroBase.Emprego2Anterior;
        LogradouroEmprego2Anterior = registroBase.LogradouroEmprego2Anterior;
        CarteiraHabilitacaoCateg = registroBase.CarteiraHabilitacaoCateg;
        PrestadorCadPrefGoiania = registroBase.PrestadorCadPrefGoiania;
        Pcd = registroBase.Pcd;
        ComercialAceitaContato = registroBase.ComercialAceitaContato;
        ComercialAceitaPesquisa = registroBase.ComercialAceitaPesquisa;
        TipoServPrestGoiania = registroBase.TipoServPrestGoiania;

    }

}

/// <summary>
/// Pairs the full set of new values with the record's prior identifier, which holds only Cliente.
/// Neither property has an initializer, so both are null until they are assigned.
/// </summary>
public class FatPessoaFisicaEstruturaUpdateModel
{
	public FatPessoaFisicaModel NovosDadosRegistro { get; set; }
	public FatPessoaFisicaBaseModel IdentificadorRegistro { get; set; }

}

/// <summary>
/// Bundles one individual record with Empresa and Revenda integers. Unlike the legal-entity and
/// policy models, these integers have no range attributes.
/// </summary>
public class FatPessoaFisicaRequestModel
{
	public int Empresa { get; set; }
	public int Revenda { get; set; }
	public FatPessoaFisicaModel Registro { get; set; }
}
