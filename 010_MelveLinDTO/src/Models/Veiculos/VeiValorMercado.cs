/*
 * Defines VeiValorMercado rows keyed by Empresa, Marca, Modelo, Ano and Portas, with optional
 * minimum and maximum values. VeiValorMercadoUpdateModel copies the old key from one object and
 * the new key and values from another. VeiValorMercadoEstruturaUpdateModel holds those two inputs
 * in the types that constructor takes. ConsultaVeiValorMercadoModel adds AnoMaximo on top of a
 * full row.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculos
{
    public class VeiValorMercadoBaseModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// Only Empresa is required, so Marca, Modelo, Ano and Portas may be null, and their
        /// Original copies may be null too.
        /// </summary>
        [MaxLength(4)]
        [Column("MARCA")]
        public string Marca { get; set; }

        [MaxLength(20)]
        [Column("MODELO")]
        public string Modelo { get; set; }

        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        [Column("ANO")]
        public int? Ano { get; set; }

        /// <summary>
        /// Range is inclusive, so 9 passes and 10 fails; a null value skips the check.
        /// </summary>
        [Range(0, 9, ErrorMessage = "Campo pode ter no máximo de 1 digitos")]
        [Column("PORTAS")]
        public int? Portas { get; set; }

    }

    public class VeiValorMercadoModel : VeiValorMercadoBaseModel
    {
        [Column("VAL_MINIMO")]
        public decimal? ValMinimo { get; set; }

        [Column("VAL_MAXIMO")]
        public decimal? ValMaximo { get; set; }
    }

    public class ConsultaVeiValorMercadoModel : VeiValorMercadoModel
    {
        /// <summary>
        /// Unlike Ano, AnoMaximo has no column name and no range.
        /// </summary>
        public int? AnoMaximo { get; set; }
    }

    public class VeiValorMercadoUpdateModel : VeiValorMercadoModel
    { 
        public int OriginalEmpresa { get; set; }
        public string OriginalMarca { get; set; }
        public string OriginalModelo { get; set; }
        public int? OriginalAno { get; set; }
        public int? OriginalPortas { get; set; }

        /// <summary>
        /// ValMinimo and ValMaximo have no Original copies and come from registroBase alone. A null
        /// argument throws NullReferenceException.
        /// </summary>
        public VeiValorMercadoUpdateModel(VeiValorMercadoModel registroBase, VeiValorMercadoBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;
            OriginalMarca = registroOriginal.Marca;
            Marca = registroBase.Marca;
            OriginalModelo = registroOriginal.Modelo;
            Modelo = registroBase.Modelo;
            OriginalAno = registroOriginal.Ano;
            Ano = registroBase.Ano;
            OriginalPortas = registroOriginal.Portas;
            Portas = registroBase.Portas;
            ValMinimo = registroBase.ValMinimo;
            ValMaximo = registroBase.ValMaximo;
        }
    }

    public class VeiValorMercadoEstruturaUpdateModel
    {
        public VeiValorMercadoModel NovosDadosRegistro { get; set; }
        public VeiValorMercadoBaseModel IdentificadorRegistro { get; set; }
    }
}
