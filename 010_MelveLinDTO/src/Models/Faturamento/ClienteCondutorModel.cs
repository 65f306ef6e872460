using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Base key for driver operations: the customer and the vehicle chassis.
    /// </summary>
    public class InfoClienteModel
    {
        /// <summary>
        /// Código do cliente
        /// </summary>
        [Required]
        public int Cliente { get; set; }

        /// <summary>
        /// Chassi do veículo
        /// </summary>
        [Required]
        public string Chassi { get; set; }
    }

    /// <summary>
    /// Marks or unmarks the customer as the vehicle's main driver.
    /// </summary>
    public class AlteraPrincipalCondutorModel : InfoClienteModel
    {
        /// <summary>
        /// Indicador se o cliente é ou não o principal condutor do veículo
        /// </summary>
        public bool PrincipalCondutor { get; set; }
    }

    /// <summary>
    /// Links another customer as a driver of the given vehicle.
    /// </summary>
    public class IncluirClienteCondutorModel : InfoClienteModel
    {
        /// <summary>
        /// Código do cliente condutor a ser adicionado
        /// </summary>
        [Required]
        public int ClienteCondutor { get; set; }
    }
}
