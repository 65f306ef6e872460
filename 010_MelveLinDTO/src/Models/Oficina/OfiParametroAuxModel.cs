/*
 * Lookup models for the Autoshop parameters, each pairing a code with its description. They cover
 * service type, simplified vehicle model and colour, fuel type, vehicle category, unidentified
 * customer, Autoshop service type and default mechanic. MaxLength bounds every text field; for
 * example, a service code may have up to 6 characters and its description up to 80. Codes that may
 * be absent are nullable. OfiParametroResumidoAutoshopModel holds the Autoshop ones as selected
 * values, and OfiParametroAutoshopModel lists the first one.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiTipoServicoParaParametroModel
    {
        [MaxLength(6)]
        public string CodigoServico { get; set; }
        [MaxLength(80)]
        public string DescricaoServico { get; set; }
    }

    public class OfiAutoshopModeloFichaSimplificadaModel
    {
        [MaxLength(20)]
        public string ModeloSimplificado { get; set; }
        [MaxLength(100)]
        public string DescricaoModelo { get; set; }
    }

    public class OfiAutoshopCorFichaSimplificadaModel
    {
        [MaxLength(20)]
        public string CorSimplificada { get; set; }
        [MaxLength(100)]
        public string DescricaoCor { get; set; }
    }

    public class OfiAutoshopTipoCombustivelModel
    {
        public char? TipoCombustivel { get; set; }
        [MaxLength(100)]
        public string DescricaoCombustivel { get; set; }
    }

    public class OfiAutoshopCategoriaVeiculoModel
    {
        public int? CategoriaVeiculo { get; set; }
        [MaxLength(40)]
        public string DescricaoCategoria { get; set; }
    }

    public class OfiAutoshopClienteNaoIdentificadoModel
    {
        public int? CodigoClienteNaoIdentificado { get; set; }
        [MaxLength(70)]
        public string NomeClienteNaoIdentificado { get; set; }
    }

    /// <summary>
    /// Besides its own code, this model carries the internal and warranty OS service types. Both
    /// are capped at 6 characters, the same cap those fields have in
    /// OfiParametroConfiguradoAutoshopModel.
    /// </summary>
    public class OfiAutoshopTipoServicoModel
    {
        [MaxLength(6)]
        public string CodigoServicoAutoshop { get; set; }
        [MaxLength(80)]
        public string DescricaoServico { get; set; }
        [MaxLength(6)]
        public string TipoServicoOsInterna { get; set; }
        [MaxLength(6)]
        public string TipoServicoOsGarantia { get; set; }
    }

    public class OfiAutoshopMecanicoModel
    {
        public int? MecanicoPadraoAutoshop { get; set; }
        [MaxLength(40)]
        public string NomeMecanico { get; set; }
    }
}
