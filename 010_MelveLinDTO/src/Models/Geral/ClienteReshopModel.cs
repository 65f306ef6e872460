/*
 * Describes one customer as a flat record of optional text fields, covering identity, contact
 * numbers split into area code and number, separate delivery and billing addresses, social
 * profiles and an anonymisation flag. Only a few members are non-nullable value types, so those
 * cannot signal "unknown" the way the nullable strings and Id can.
 */
using MelveLin.DTO.Results.Geral;
using System;

namespace MelveLin.DTO.Models.Geral;

public class ClienteReshopModel
{
    public int? Id { get; set; }
    public string? Documento { get; set; }
    public string? Categoria { get; set; }
    public string? Nome { get; set; }
    public string? Documento2 { get; set; }
    /// <summary>
    /// DateTime is not nullable, so an unset birth date reads as DateTime.MinValue rather than
    /// null.
    /// </summary>
    public DateTime DataNascimento { get; set; }
    public Genero Sexo { get; set; }
    public MaritalState EstadoCivil { get; set; }
    public string? Profissao { get; set; }
    public string? DddCelular { get; set; }
    public string? TelefoneCelular { get; set; }
    public string? DddTelefone { get; set; }
    public string? Telefone { get; set; }
    public string? LogradouroEntrega { get; set; }
    public string? CepEntrega { get; set; }
    /// <summary>
    /// Int defaults to 0, so a missing street number can't be told apart from number 0;
    /// NumeroCobranca has the same behaviour.
    /// </summary>
    public int NumeroEntrega { get; set; }
    public string? ComplementoEntrega { get; set; }
    /// <summary>
    /// Only the delivery address carries a country, and billing has no matching field.
    /// </summary>
    public string? Pais { get; set; }
    public string? UfEntrega { get; set; }
    public string? CidadeEntrega { get; set; }
    public string? BairroEntrega { get; set; }
    public string? LogradouroCobranca { get; set; }
    public string? CepCobranca { get; set; }
    public int NumeroCobranca { get; set; }
    public string? ComplementoCobranca { get; set; }
    public string? UfCobranca { get; set; }
    public string? CidadeCobranca { get; set; }
    public string? BairroCobranca { get; set; }
    public string? Linkedin { get; set; }
    public string? Instagram { get; set; }
    public string? Facebook { get; set; }
    public string? Twitter { get; set; }
    public string? Email { get; set; }
    public char? Anonimizado { get; set; }
}
