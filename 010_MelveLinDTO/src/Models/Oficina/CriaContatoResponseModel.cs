using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Criar ou editar um contato a partir da nota de recebimento
    /// </summary>
    public class CriaContatoResponseModel
    {
        /// <summary>
        /// Fat Operação
        /// </summary>
        public int FatOperacao { get; set; }

        /// <summary>
        /// Operacao
        /// </summary>
        public int Operacao { get; set; }

        /// <summary>
        /// Contato NF
        /// </summary>
        public int ContatoNF { get; set; }

        /// <summary>
        /// Departamento RC
        /// </summary>
        public int? Departamento { get; set; }
    }
}
