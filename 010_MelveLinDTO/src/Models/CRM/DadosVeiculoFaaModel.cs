using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Vehicle returned by the search on the FAA form. MaxLength and Range are checked by
    /// DataAnnotations; a null string passes MaxLength.
    /// </summary>
    public class DadosVeiculoFaaModel
    {
        /// <example>Placa deve ter: maxLength=7</example> 
        [MaxLength(7)]
        public string Placa { get; set; }

        /// <example>Chassi deve ter: maxLength=17</example> 
        [MaxLength(17)]
        public string Chassi { get; set; }

        /// <example>Modelo deve ter: maxLength=20</example> 
        [MaxLength(20)]
        public string Modelo { get; set; }

        /// <example>DesModelo deve ter: maxLength=20</example> 
        public string DesModelo { get; set; }

        /// <example>Familia fixa 3 digitos, preenche com 0 a esquerda</example> 
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public int Familia { get; set; }

        /// <example>DesFamilia deve ter: maxLength=30</example> 
        public string DesFamilia { get; set; }

        /// <example>Marca deve ter: maxLength=4</example> 
        [MaxLength(4)]
        public string Marca { get; set; }

        /// <example>NomeMarca deve ter: maxLength=40</example> 
        public string NomeMarca { get; set; }

        /// <example>Pacote deve ter: maxLength=10</example> 
        [MaxLength(10)]
        public string Pacote { get; set; }

        /// <example>Cor deve ter: maxLength=10</example> 
        [MaxLength(10)]
        public string Cor { get; set; }

        /// <example>AnoModelo deve ter range:0-9999</example> 
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        public int AnoModelo { get; set; }

        /// <example>Combustivel deve ter os valores: G,D</example> 
        public char Combustivel { get; set; }

        /// <example>NovoUsado deve possuir o valores: N ou U</example> 
        public char NovoUsado { get; set; }
    }
}
