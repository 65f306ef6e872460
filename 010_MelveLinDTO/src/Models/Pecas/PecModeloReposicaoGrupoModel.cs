/*
 * Defines a replenishment model keyed by company, dealership, group and brand, plus GetModelos,
 * which carries the same keys and classes without rates or deadlines.
 */
using System.ComponentModel.DataAnnotations;


namespace MelveLin.DTO.Models.Pecas;


public class PecModeloReposicaoGrupoModel
{
    /// <summary>
    /// New instances start with class A and class 1 unless callers overwrite them.
    /// </summary>
    public PecModeloReposicaoGrupoModel()
    {
        classABC = 'A';
        classXYZ = '1';

    }

    [Required]
    public int empresa { get; set; }

    public int revenda { get; set; }

    public int grupo { get; set; }

    public string marca { get; set; }

    public char classABC { get; set; }

    public char classXYZ { get; set; }

    public decimal giroIdeal { get; set; }

    public int prazoEntrega { get; set; }

    public int prazoReserva { get; set; }
}

/// <summary>
/// No constructor, so both char fields default to '\0'.
/// </summary>
public class GetModelos
{
    public int empresa { get; set; }

    public int revenda { get; set; }

    public int grupo { get; set; }

    public string marca { get; set; }

    public char classABC { get; set; }

    public char classXYZ { get; set; }
}
