using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Request for the optional-equipment list of a model, optionally for one plate.
    /// </summary>
    public class ListaOpcionalRequestModel
    {
        /// <example>Empresa deve ter: len=6</example> 
        public int Empresa { get; set; }

        /// <example>Modelo deve ter: maxLength=20</example> 
        public string Modelo { get; set; }

        /// <example>Placa deve ter: maxLength=7</example> 
        [MaxLength(7)]
        public string Placa { get; set; }
    }

    /// <summary>
    /// One optional item; Marcado is a char code S or N, and an unset value is '\0'.
    /// </summary>
    public class ItemOpcionalModel
    {
        /// <example>Descricao deve ter: maxLength=40</example> 
        public string Descricao { get; set; }

        /// <example>Marcado deve ter os valores: S ou N</example> 
        public char Marcado { get; set; }
    }
}
