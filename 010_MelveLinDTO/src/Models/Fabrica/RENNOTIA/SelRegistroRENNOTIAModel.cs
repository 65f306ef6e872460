/*
 * Builds selection requests by inheritance. Every level carries the Selecionados string. The brand
 * variant adds Marca, and the company variant requires Empresa. The complete variant builds on the
 * company one and adds a required Revenda and the ArqEspecifico flag.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA;

public class SelRegistroBaseModel
{
    public string Selecionados { get; set; }
}

public class SelRegistroRequestMarcaModel : SelRegistroBaseModel
{
    public string Marca { get; set; }
}

public class SelRegistroRequestEmpresaModel : SelRegistroBaseModel
{
    [Required]
    public int Empresa { get; set; }
}

public class SelRegistroRequestCompletoModel : SelRegistroRequestEmpresaModel
{
    public bool ArqEspecifico { get; set; }

    [Required]
    public int Revenda { get; set; }
}
