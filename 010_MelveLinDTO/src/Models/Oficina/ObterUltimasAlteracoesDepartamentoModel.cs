/*
 * One change-history row: location keys, change type and time, a name, and the previous and
 * current values as strings.
 */
using System;

namespace MelveLin.DTO.Models.Oficina;

public class ObterUltimasAlteracoesDepartamentoModel
{
    public int Empresa { get; set; }

    public int Revenda { get; set; }

    public string TipoAlteracao { get; set; }

    public DateTime DtaAlteracao { get; set; }

    public string Nome { get; set; }

    public string ValorAnterior { get; set; }

    public string ValorAtual { get; set; }
}
