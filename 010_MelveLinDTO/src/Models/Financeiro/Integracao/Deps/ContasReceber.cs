/*
 * Groups the JSON reply types for supplementary company data: receivables summaries and details,
 * preferred-contact lookups, co-obligations, credit to release, stolen documents, registry data,
 * bankruptcy records and presumed revenue. Every property maps a camelCase key through
 * JsonProperty with NullValueHandling.Ignore, so absent or null keys leave the property null and
 * null properties are dropped on output. DadosComplementares nests ContasReceberResumido and a
 * list of ContasReceberDetalhado, which reuses Detalhe, and Empresa nests the two branch-count
 * types. Several types carry success and message keys beside their data, so one shape serves both
 * data replies and failure replies.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Financeiro.Integracao.Deps;

#region // NOVA ROTINA - CONTAS A RECEBER

/// <summary>
/// One entry of the detailed receivables list held by DadosComplementares, pairing a type code with
/// the Detalhe rows that belong to it.
/// </summary>
public class ContasReceberDetalhado
{
    /// <summary>
    /// Tipo is a bare int? whose meaning this code does not define, so it is passed through as
    /// received; a non-numeric value under tipo makes Newtonsoft.Json throw instead of leaving it
    /// null.
    /// </summary>
    [JsonProperty(PropertyName = "tipo", NullValueHandling = NullValueHandling.Ignore)]
    public int? Tipo { get; set; }

    /// <summary>
    /// An absent or null detalhes key leaves this list null, because null values are skipped and
    /// there is no initializer, so check it before iterating.
    /// </summary>
    [JsonProperty(PropertyName = "detalhes", NullValueHandling = NullValueHandling.Ignore)]
    public List<Detalhe> Detalhes { get; set; }
}

/// <summary>
/// Averages of days late, overdue and until due, and totals paid, overdue and not yet due. All six
/// are double?, so a summary can carry some values and not others, and null means the value was not
/// reported rather than zero.
/// </summary>
public class ContasReceberResumido
{
    // Média Dias Atraso
    [JsonProperty(PropertyName = "mediaDiasAtraso", NullValueHandling = NullValueHandling.Ignore)]
    public double? MediaDiasAtraso { get; set; }

    // Média Dias Vencido
    [JsonProperty(PropertyName = "mediaDiasVencido", NullValueHandling = NullValueHandling.Ignore)]
    public double? MediaDiasVencido { get; set; }

    // Média Dias a Vencer
    [JsonProperty(PropertyName = "mediaDiasVencer", NullValueHandling = NullValueHandling.Ignore)]
    public double? MediaDiasVencer { get; set; }

    // Total Pago
    [JsonProperty(PropertyName = "totalPago", NullValueHandling = NullValueHandling.Ignore)]
    public double? TotalPago { get; set; }

    // Total Vencido
    [JsonProperty(PropertyName = "totalVencido", NullValueHandling = NullValueHandling.Ignore)]
    public double? TotalVencido { get; set; }

    // Total a Vencer
    [JsonProperty(PropertyName = "totalVencer", NullValueHandling = NullValueHandling.Ignore)]
    public double? TotalVencer { get; set; }
}

//DADOS COMPLEMENTARES
#region // CONSULTA DE CONTATO PREFERENCIAL V2 - 01/12/2022

public class ContatoPrefencial
{
    // Whatsapp
    [JsonProperty(PropertyName = "whatsapp", NullValueHandling = NullValueHandling.Ignore)]
    public string? Whatsapp { get; set; }

    // Telefone Fixo ou Celular
    [JsonProperty(PropertyName = "telefone", NullValueHandling = NullValueHandling.Ignore)]
    public string? Telefone { get; set; }

    // CPF ou CNPJ
    [JsonProperty(PropertyName = "cpfCnpj", NullValueHandling = NullValueHandling.Ignore)]
    public string? CpfCnpj { get; set; }

    // Nome
    [JsonProperty(PropertyName = "nome", NullValueHandling = NullValueHandling.Ignore)]
    public string? Nome { get; set; }

    // Operadora
    [JsonProperty(PropertyName = "operadora", NullValueHandling = NullValueHandling.Ignore)]
    public string? Operadora { get; set; }

    // Procon
    [JsonProperty(PropertyName = "procon", NullValueHandling = NullValueHandling.Ignore)]
    public string? Procon { get; set; }

    // Cidade
    [JsonProperty(PropertyName = "cidade", NullValueHandling = NullValueHandling.Ignore)]
    public string? Cidade { get; set; }

    // UF
    [JsonProperty(PropertyName = "uf", NullValueHandling = NullValueHandling.Ignore)]
    public string? Uf { get; set; }

    // Bairro
    [JsonProperty(PropertyName = "bairro", NullValueHandling = NullValueHandling.Ignore)]
    public string? Bairro { get; set; }

    // Rua
    [JsonProperty(PropertyName = "rua", NullValueHandling = NullValueHandling.Ignore)]
    public string? Rua { get; set; }

    // Numero
    [JsonProperty(PropertyName = "numero", NullValueHandling = NullValueHandling.Ignore)]
    public string? Numero { get; set; }

    // Complemento
    [JsonProperty(PropertyName = "complemento", NullValueHandling = NullValueHandling.Ignore)]
    public string? Complemento { get; set; }
}

/// <summary>
/// Envelope for the preferred-contact query: Success and Message report the outcome and
/// ContatoPrefencial lists the contacts found. The key string contatoPrefencial is matched exactly
/// as written, so renaming the C# property is harmless, but editing the key stops the list from
/// being read.
/// </summary>
public class ContatoPreferencialV2
{
    // Success
    [JsonProperty(PropertyName = "success", NullValueHandling = NullValueHandling.Ignore)]
    public bool? Success { get; set; }

    // Message
    [JsonProperty(PropertyName = "message", NullValueHandling = NullValueHandling.Ignore)]
    public string? Message { get; set; }

    // Contato Prefencial
    [JsonProperty(PropertyName = "contatoPrefencial", NullValueHandling = NullValueHandling.Ignore)]
    public List<ContatoPrefencial>? ContatoPrefencial { get; set; }
}
#endregion

/// <summary>
/// Co-obligation totals: description, total value, total percentage and item list. PercentualTotal
/// is a string while ValorTotal is a double?, so the percentage keeps the text that was sent and
/// any arithmetic on it needs parsing by the caller. CreditoLiberar has the same four keys and
/// types.
/// </summary>
public class Coobrigacao
{
    // Descrição Total
    [JsonProperty(PropertyName = "descricaoTotal", NullValueHandling = NullValueHandling.Ignore)]
    public string DescricaoTotal { get; set; }

    // Valor Total
    [JsonProperty(PropertyName = "valorTotal", NullValueHandling = NullValueHandling.Ignore)]
    public double? ValorTotal { get; set; }

    // Percentual Total
    [JsonProperty(PropertyName = "percentualTotal", NullValueHandling = NullValueHandling.Ignore)]
    public string PercentualTotal { get; set; }

    // Itens
    [JsonProperty(PropertyName = "itens", NullValueHandling = NullValueHandling.Ignore)]
    public List<Iten> Itens { get; set; }
} // Fim da Classe Coobrigacao

/// <summary>
/// A single received co-obligation with a description, a value and a percentage; as in Coobrigacao,
/// Valor is numeric while Percentual is kept as text.
/// </summary>
public class CoobrigacaoRecebida
{
    // Descrição
    [JsonProperty(PropertyName = "descricao", NullValueHandling = NullValueHandling.Ignore)]
    public string Descricao { get; set; }

    // Valor
    [JsonProperty(PropertyName = "valor", NullValueHandling = NullValueHandling.Ignore)]
    public double? Valor { get; set; }

    // Percentual
    [JsonProperty(PropertyName = "percentual", NullValueHandling = NullValueHandling.Ignore)]
    public string Percentual { get; set; }
} // Fim da Classe CoobrigacaoRecebida

/// <summary>
/// Credit-to-release totals with the same keys and types as Coobrigacao. The two are separate
/// classes, so a change to one does not carry over to the other, and a value of one cannot be
/// assigned to the other.
/// </summary>
public class CreditoLiberar
{
    // Descrição Total
    [JsonProperty(PropertyName = "descricaoTotal", NullValueHandling = NullValueHandling.Ignore)]
    public string DescricaoTotal { get; set; }

    // Valor Total
    [JsonProperty(PropertyName = "valorTotal", NullValueHandling = NullValueHandling.Ignore)]
    public double? ValorTotal { get; set; }

    // Percentual Total
    [JsonProperty(PropertyName = "percentualTotal", NullValueHandling = NullValueHandling.Ignore)]
    public string PercentualTotal { get; set; }

    // Itens
    [JsonProperty(PropertyName = "itens", NullValueHandling = NullValueHandling.Ignore)]
    public List<Iten> Itens { get; set; }
} // Fim da Classe CreditoLiberar

/// <summary>
/// Supplementary data block that joins a free-text note, a position date, the receivables summary
/// and the detailed receivables list, plus MaiorLimiteTomado as a double? and CampoComplementar as
/// an int? whose meaning is not defined here. DataPosicao is read as a DateTime?, so a value that
/// is not a readable date fails the whole deserialization, not just this field.
/// </summary>
public class DadosComplementares
{
    // Informação Adicional
    [JsonProperty(PropertyName = "informacaoAdicional", NullValueHandling = NullValueHandling.Ignore)]
    public string InformacaoAdicional { get; set; }

    // Data Posição
    [JsonProperty(PropertyName = "dataPosicao", NullValueHandling = NullValueHandling.Ignore)]
    public DateTime? DataPosicao { get; set; }

    // Contas a Receber Resumido
    [JsonProperty(PropertyName = "contasReceberResumido", NullValueHandling = NullValueHandling.Ignore)]
    public ContasReceberResumido ContasReceberResumido { get; set; }

    // Campo Complementar
    [JsonProperty(PropertyName = "campoComplementar", NullValueHandling = NullValueHandling.Ignore)]
    public int? CampoComplementar { get; set; }

    // Maior Limite Tomado
    [JsonProperty(PropertyName = "maiorLimiteTomado", NullValueHandling = NullValueHandling.Ignore)]
    public double? MaiorLimiteTomado { get; set; }

    // Contas a Receber Detalhado
    [JsonProperty(PropertyName = "contasReceberDetalhado", NullValueHandling = NullValueHandling.Ignore)]
    public List<ContasReceberDetalhado> ContasReceberDetalhado { get; set; }
} // Fim da Classe DadosComplementares

/// <summary>
/// DocumentosRoubado serves as both the reply and its items: the outer object uses Success, Message
/// and the DocumentosRoubados list, while each listed element uses the document type, number,
/// reason, date and Mensagem. Because the list holds the same type, nesting can go as deep as the
/// JSON does. DataOcorrencia is a string, so no date parsing happens here. Mensagem and Message are
/// distinct keys and are read independently.
/// </summary>
public class DocumentosRoubado
{
    // Tipo Documento
    [JsonProperty(PropertyName = "tipoDocumento", NullValueHandling = NullValueHandling.Ignore)]
    public string TipoDocumento { get; set; }

    // Número Documento
    [JsonProperty(PropertyName = "numeroDocumento", NullValueHandling = NullValueHandling.Ignore)]
    public string NumeroDocumento { get; set; }

    // Motivo Ocorrência
    [JsonProperty(PropertyName = "motivoOcorrencia", NullValueHandling = NullValueHandling.Ignore)]
    public string MotivoOcorrencia { get; set; }

    // Data Ocorrência
    [JsonProperty(PropertyName = "dataOcorrencia", NullValueHandling = NullValueHandling.Ignore)]
    public string DataOcorrencia { get; set; }

    // Mensagem
    [JsonProperty(PropertyName = "mensagem", NullValueHandling = NullValueHandling.Ignore)]
    public string Mensagem { get; set; }

    // Sucesso
    [JsonProperty(PropertyName = "success", NullValueHandling = NullValueHandling.Ignore)]
    public bool? Success { get; set; }

    // Message
    [JsonProperty(PropertyName = "message", NullValueHandling = NullValueHandling.Ignore)]
    public string Message { get; set; }

    // Documentos Roubados
    [JsonProperty(PropertyName = "documentosRoubados", NullValueHandling = NullValueHandling.Ignore)]
    public List<DocumentosRoubado> DocumentosRoubados { get; set; }

} // Fim da Classe Documentos Roubados

/// <summary>
/// Company registry reply with status fields (Success, Message, Erro) beside the registration
/// record. Nearly all data, including dates, capital, revenue, headcount, branch count and the
/// Simples and MEI flags, is held as strings, so values keep the text sent and callers must parse
/// them. Only Success, OtimizaSemInformacao and IsInformacaoTagReceitaAtualizada are bool?.
/// CnaesSecundarios is a list of plain strings, while FiliaisPorSituacao and FiliaisPorCnae are
/// lists of the small count types defined below. The porte key maps to Porte, as it does in
/// Classificacao.
/// </summary>
public class Empresa
{
    // Success
    [JsonProperty(PropertyName = "success", NullValueHandling = NullValueHandling.Ignore)]
    public bool? Success { get; set; }

    // Message
    [JsonProperty(PropertyName = "message", NullValueHandling = NullValueHandling.Ignore)]
    public string Message { get; set; }

    // CNPJ
    [JsonProperty(PropertyName = "cnpj", NullValueHandling = NullValueHandling.Ignore)]
    public string Cnpj { get; set; }

    // Tipo Unidade
    [JsonProperty(PropertyName = "tipoUnidade", NullValueHandling = NullValueHandling.Ignore)]
    public string TipoUnidade { get; set; }

    // Razão Social
    [JsonProperty(PropertyName = "razaoSocial", NullValueHandling = NullValueHandling.Ignore)]
    public string RazaoSocial { get; set; }

    // Nome Fantasia
    [JsonProperty(PropertyName = "nomeFantasia", NullValueHandling = NullValueHandling.Ignore)]
    public string NomeFantasia { get; set; }

    // Situação Cadastral
    [JsonProperty(PropertyName = "situacaoCadastral", NullValueHandling = NullValueHandling.Ignore)]
    public string SituacaoCadastral { get; set; }

    // Data da Situação Cadastral
    [JsonProperty(PropertyName = "dataSituacaoCadastral", NullValueHandling = NullValueHandling.Ignore)]
    public string DataSituacaoCadastral { get; set; }

    // Data de Início de Atividade
    [JsonProperty(PropertyName = "dataInicioAtividade", NullValueHandling = NullValueHandling.Ignore)]
    public string DataInicioAtividade { get; set; }

    // Data de Início de Atividade da Matriz
    [JsonProperty(PropertyName = "dataInicioAtividadeMatriz", NullValueHandling = NullValueHandling.Ignore)]
    public string DataInicioAtividadeMatriz { get; set; }

    // Motivo da Situação Cadastral
    [JsonProperty(PropertyName = "motivoSituacaoCadastral", NullValueHandling = NullValueHandling.Ignore)]
    public string MotivoSituacaoCadastral { get; set; }

    // Natureza Jurídica
    [JsonProperty(PropertyName = "naturezaJuridica", NullValueHandling = NullValueHandling.Ignore)]
    public string NaturezaJuridica { get; set; }

    // CNAE Principal
    [JsonProperty(PropertyName = "cnaePrincipal", NullValueHandling = NullValueHandling.Ignore)]
    public string CnaePrincipal { get; set; }

    // CNAEs Secundários
    [JsonProperty(PropertyName = "cnaesSecundarios", NullValueHandling = NullValueHandling.Ignore)]
    public List<string> CnaesSecundarios { get; set; }

    // Endereço
    [JsonProperty(PropertyName = "endereco", NullValueHandling = NullValueHandling.Ignore)]
    public string Endereco { get; set; }

    // Número
    [JsonProperty(PropertyName = "numero", NullValueHandling = NullValueHandling.Ignore)]
    public string Numero { get; set; }

    // Bairro
    [JsonProperty(PropertyName = "bairro", NullValueHandling = NullValueHandling.Ignore)]
    public string Bairro { get; set; }

    // Complemento
    [JsonProperty(PropertyName = "complemento", NullValueHandling = NullValueHandling.Ignore)]
    public string Complemento { get; set; }

    // CEP
    [JsonProperty(PropertyName = "cep", NullValueHandling = NullValueHandling.Ignore)]
    public string Cep { get; set; }

    // UF
    [JsonProperty(PropertyName = "uf", NullValueHandling = NullValueHandling.Ignore)]
    public string Uf { get; set; }

    // Município
    [JsonProperty(PropertyName = "municipio", NullValueHandling = NullValueHandling.Ignore)]
    public string Municipio { get; set; }

    // Código do IBGE do Município
    [JsonProperty(PropertyName = "municipioCodigoIbge", NullValueHandling = NullValueHandling.Ignore)]
    public string MunicipioCodigoIbge { get; set; }

    // Qualificação do Responsável
    [JsonProperty(PropertyName = "qualificacaoResponsavel", NullValueHandling = NullValueHandling.Ignore)]
    public string QualificacaoResponsavel { get; set; }

    // Capital Social da Empresa
    [JsonProperty(PropertyName = "capitalSocialEmpresa", NullValueHandling = NullValueHandling.Ignore)]
    public string CapitalSocialEmpresa { get; set; }

    // Faturamento Presumido
    [JsonProperty(PropertyName = "faturamentoPresumido", NullValueHandling = NullValueHandling.Ignore)]
    public string FaturamentoPresumido { get; set; }

    // Porte da Empresa
    [JsonProperty(PropertyName = "porte", NullValueHandling = NullValueHandling.Ignore)]
    public string Porte { get; set; }

    // Quantidade de Funcionários
    [JsonProperty(PropertyName = "quantidadeFuncionarios", NullValueHandling = NullValueHandling.Ignore)]
    public string QuantidadeFuncionarios { get; set; }

    // Se Empresa está optante por Simples nacional
    [JsonProperty(PropertyName = "opcaoPeloSimples", NullValueHandling = NullValueHandling.Ignore)]
    public string OpcaoPeloSimples { get; set; }

    // Data da Adesão para Simples Nacional
    [JsonProperty(PropertyName = "dataOpcaoPeloSimples", NullValueHandling = NullValueHandling.Ignore)]
    public string DataOpcaoPeloSimples { get; set; }

    // Data da saída do  Simples Nacional
    [JsonProperty(PropertyName = "dataExclusaoOpcaoPeloSimples", NullValueHandling = NullValueHandling.Ignore)]
    public string DataExclusaoOpcaoPeloSimples { get; set; }

    // Se Empresa está optante pelo mei
    [JsonProperty(PropertyName = "opcaoMei", NullValueHandling = NullValueHandling.Ignore)]
    public string OpcaoMei { get; set; }

    // Situação de falência ou recuperação judicial
    [JsonProperty(PropertyName = "situacaoEspecial", NullValueHandling = NullValueHandling.Ignore)]
    public string SituacaoEspecial { get; set; }

    // Data da situação de falência ou recuperação judicial
    [JsonProperty(PropertyName = "dataSituacaoEspecial", NullValueHandling = NullValueHandling.Ignore)]
    public string DataSituacaoEspecial { get; set; }

    // Nome Ente Federativo
    [JsonProperty(PropertyName = "nomeEnteFederativo", NullValueHandling = NullValueHandling.Ignore)]
    public string NomeEnteFederativo { get; set; }

    // Quantidade de Filiais
    [JsonProperty(PropertyName = "quantidadeFiliais", NullValueHandling = NullValueHandling.Ignore)]
    public string QuantidadeFiliais { get; set; }

    // Possui Restrição
    [JsonProperty(PropertyName = "possuiRestricao", NullValueHandling = NullValueHandling.Ignore)]
    public string PossuiRestricao { get; set; }

    // NIRE
    [JsonProperty(PropertyName = "nire", NullValueHandling = NullValueHandling.Ignore)]
    public string Nire { get; set; }

    // Otimiza sem Informação
    [JsonProperty(PropertyName = "otimizaSemInformacao", NullValueHandling = NullValueHandling.Ignore)]
    public bool? OtimizaSemInformacao { get; set; }

    // Erro
    [JsonProperty(PropertyName = "erro", NullValueHandling = NullValueHandling.Ignore)]
    public string Erro { get; set; }

    //Campos Inseridos 23/11/2022

    // Data Hora Receita
    [JsonProperty(PropertyName = "dataHoraReceita", NullValueHandling = NullValueHandling.Ignore)]
    public string DataHoraReceita { get; set; }
    // Filiais Por Situação
    [JsonProperty(PropertyName = "filiaisPorSituacao", NullValueHandling = NullValueHandling.Ignore)]
    public List<FiliaisPorSituacao> FiliaisPorSituacao { get; set; }
    // Filiais Por Cnae
    [JsonProperty(PropertyName = "filiaisPorCnae", NullValueHandling = NullValueHandling.Ignore)]
    public List<FiliaisPorCnae> FiliaisPorCnae { get; set; }

    // Is Informação Tag Receita Atualizada
    [JsonProperty(PropertyName = "isInformacaoTagReceitaAtualizada", NullValueHandling = NullValueHandling.Ignore)]
    public bool? IsInformacaoTagReceitaAtualizada { get; set; }
} // Fim da Classe Empresa

/// <summary>
/// Bankruptcy and judicial recovery reply: status fields, a total count, the period covered as two
/// DateTime? values, and a list of the latest occurrences as UltimasOcorrencia. QuantidadeTotal is
/// a separate key from the list, so nothing here makes it equal the list's Count. A malformed
/// period date fails deserialization.
/// </summary>
public class FalenciasRecuperacaoJudicial
{
    // Success
    [JsonProperty(PropertyName = "success", NullValueHandling = NullValueHandling.Ignore)]
    public bool? Success { get; set; }

    // Erro
    [JsonProperty(PropertyName = "erro", NullValueHandling = NullValueHandling.Ignore)]
    public string Erro { get; set; }

    // Mensagem
    [JsonProperty(PropertyName = "mensagem", NullValueHandling = NullValueHandling.Ignore)]
    public string Mensagem { get; set; }

    // Quantidade Total
    [JsonProperty(PropertyName = "quantidadeTotal", NullValueHandling = NullValueHandling.Ignore)]
    public int? QuantidadeTotal { get; set; }

    // Período Inicial
    [JsonProperty(PropertyName = "periodoInicial", NullValueHandling = NullValueHandling.Ignore)]
    public DateTime? PeriodoInicial { get; set; }

    // Período Final
    [JsonProperty(PropertyName = "periodoFinal", NullValueHandling = NullValueHandling.Ignore)]
    public DateTime? PeriodoFinal { get; set; }

    // Ultimas Ocorrências
    [JsonProperty(PropertyName = "ultimasOcorrencias", NullValueHandling = NullValueHandling.Ignore)]
    public List<UltimasOcorrencia>? UltimasOcorrencias { get; set; }
} // Fim da Classe FalenciasRecuperacaoJudicial

/// <summary>
/// Presumed revenue reply holding the text form in FaturamentoPresumidoCampo and a numeric Valor.
/// The property takes the Campo suffix because C# forbids a member named like its class, while the
/// JSON key stays faturamentoPresumido.
/// </summary>
public class FaturamentoPresumido
{
    // Success
    [JsonProperty(PropertyName = "success", NullValueHandling = NullValueHandling.Ignore)]
    public bool? Success { get; set; }

    // Message
    [JsonProperty(PropertyName = "message", NullValueHandling = NullValueHandling.Ignore)]
    public string Message { get; set; }

    // Faturamento Presumido
    [JsonProperty(PropertyName = "faturamentoPresumido", NullValueHandling = NullValueHandling.Ignore)]
    public string FaturamentoPresumidoCampo { get; set; }

    // Valor
    [JsonProperty(PropertyName = "valor", NullValueHandling = NullValueHandling.Ignore)]
    public double? Valor { get; set; }
} // Fim da Classe FaturamentoPresumido

/// <summary>
/// One row of Empresa.FiliaisPorCnae: the number of branches reported for a CNAE code, which is
/// kept as text.
/// </summary>
public class FiliaisPorCnae
{
    // Quantidade Filiais 
    [JsonProperty(PropertyName = "quantidadeFiliais", NullValueHandling = NullValueHandling.Ignore)]
    public int? QuantidadeFiliais { get; set; }

    // CNAE
    [JsonProperty(PropertyName = "cnae", NullValueHandling = NullValueHandling.Ignore)]
    public string Cnae { get; set; }
}

/// <summary>
/// One row of Empresa.FiliaisPorSituacao: a branch count for a registration status kept as text.
/// The count is an int?, so null means it was not sent.
/// </summary>
public class FiliaisPorSituacao
{
    // Quantidade de Filiais
    [JsonProperty(PropertyName = "quantidadeFiliais", NullValueHandling = NullValueHandling.Ignore)]
    public int? QuantidadeFiliais { get; set; }

    // Situação
    [JsonProperty(PropertyName = "situacao", NullValueHandling = NullValueHandling.Ignore)]
    public string Situacao { get; set; }
}
#endregion
