/*
 * Company-level replenishment model, like the group model without group and brand. The constructor
 * presets class A and 1.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas;
public class PecModeloReposicaoModel
{
    public PecModeloReposicaoModel()
    {
        classABC = 'A';
        classXYZ = '1';

    }

    [Required]
    public int empresa { get; set; }

    public int revenda { get; set; }

    public char classABC { get; set; }

    public char classXYZ { get; set; }

    public decimal giroIdeal { get; set; }

    public int prazoEntrega { get; set; }

    public int prazoReserva { get; set; }
}
