using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.CRM
{
    /// <summary>
    /// Responsável pela requisição do serviço de manutenção de Categorias de Interesses
    /// </summary>
    public class CacCategoriasInteresseRequest
    {
        /// <summary>
        /// Empresa
        /// </summary>
        [Required]
        [Range(1, 999999, ErrorMessage = "Número da empresa precisa estar dentre 1 e 999999.")]
        public int empresa { get; set; }

        /// <summary>
        ///Revenda
        /// </summary>
        [Required]
        [Range(1, 99, ErrorMessage = "Número da revenda precisa estar dentre  1 e 99.")]
        public int revenda { get; set; }

        /// <summary>
        ///Código da Categoria de Interesse
        /// </summary>
        [Required]
        [MaxLength(22, ErrorMessage = "Tamanho máximo permitido é de 22 caracteres.")]
        public string categoriaInteresse { get; set; }

        /// <summary>
        ///Descrição
        /// </summary>
        [MaxLength(20, ErrorMessage = "Tamanho máximo permitido é de 20 caracteres.")]
        public string descricao { get; set; }

        /// <summary>
        /// Value the record holds after the update, while categoriaInteresse identifies the
        /// existing record. It must be present and at most 22 characters long.
        /// </summary>
        [Required]
        [MaxLength(22, ErrorMessage = "Tamanho máximo pertido é de 20 caracteres.")]
        public string categoriaInteresseUpdate { get; set; }

    }
}
