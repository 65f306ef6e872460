using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// A vehicle the customer already owns. Most details are nullable because they may be unknown.
    /// </summary>
    public class VeiculosClienteModel
    {
        /// <example>Modelo deve ter: maxLength=20</example> 
        [MaxLength(20)]
        public string Modelo { get; set; }

        /// <example>AnoModelo deve ter range:0-9999</example> 
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        public int AnoModelo { get; set; }
        
        /// <summary>
        /// Nullable, unlike AnoModelo, so an unknown build year stays null instead of 0.
        /// </summary>
        public int? AnoFabricacao { get; set; }
        
        /// <example>Cor deve ter: maxLength=10</example> 
        [MaxLength(10)]
        public string Cor { get; set; }
        
        /// <example>DesCor deve ter: maxLength=40</example> 
        [MaxLength(40)]
        public string DesCor { get; set; }

        /// <example>Combustivel deve ter os valores: G, D, A, F, E, N, H, C, O</example> 
        public char Combustivel { get; set; }
        
        /// <example>Placa deve ter: maxLength=7</example> 
        [MaxLength(7)]
        public string Placa { get; set; }

        /// <example>Cadastro deve ter: maxLength=10</example> 
        [MaxLength(10)]
        public string Cadastro { get; set; }
        
        /// <summary>
        /// Null when the acquisition date is unknown.
        /// </summary>
        public DateTime? DtaAquisicao { get; set; }
        
        public int? Kilometragem { get; set; }
        
        public int? Familia { get; set; }
        
        public string DesFamilia { get; set; }
        
        /// <summary>
        /// Double, so the value may carry rounding at many decimal places.
        /// </summary>
        public double? ValPretendido { get; set; }
        
        /// <example>DesVeiculo deve ter: maxLength=50</example> 
        public string DesVeiculo { get; set; }
        
        /// <summary>
        /// Free text with no length limit checked here.
        /// </summary>
        public string Situacao { get; set; }
    }
}
