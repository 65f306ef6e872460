/*
 * Maps an integer key column and a description of up to 30 characters.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacPassatempoModel
    {
        [System.ComponentModel.DataAnnotations.Key]
        [System.ComponentModel.DataAnnotations.Schema.Column("PASSATEMPO")]
        public int Passatempo { get; set; }

        /// <summary>
        /// Text of 31 characters or more fails with the Portuguese message. A null value passes,
        /// because there is no Required.
        /// </summary>
        [System.ComponentModel.DataAnnotations.MaxLength(30, ErrorMessage = "Descrição deve conter no máximo 30 caracteres.")]
        [System.ComponentModel.DataAnnotations.Schema.Column("DES_PASSATEMPO")]
        public string DesPassatempo { get; set; }

    }

}
