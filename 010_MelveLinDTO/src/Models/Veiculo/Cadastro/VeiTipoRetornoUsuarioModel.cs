using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo.Cadastro
{
    /// <summary>
    /// Model para adicionar, editar e deletar usuários que recebe imformações de retorno
    /// </summary>
    public class VeiTipoRetornoUsuarioModel
    {
        /// <summary>
        /// Código da empresa
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// Tipo retorno
        /// </summary>
        [Required]
        [Column("TIPO_RETORNO")]
        public char TipoRetorno { get; set; }

        /// <summary>
        /// Código do usuario
        /// </summary>
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("USUARIO")]
        public int Usuario { get; set; }
    }

    /// <summary>
    /// Model para adicionar, editar e deletar usuários que recebe imformações de retorno com login
    /// </summary>
    public class TipoRetornoUsuarioLogin: VeiTipoRetornoUsuarioModel
    {
        /// <summary>
        /// Login do usuário
        /// </summary>
        [Required]
        [MaxLength(15)]
        [Column("LOGIN")]
        public string Login { get; set; }
    }

    /// <summary>
    /// Model para selecionar todos os registros
    /// </summary>
    public class SelTipoRetornoUsuarioModel
    {
        /// <summary>
        /// Required on a value type never fails on its own, because an absent int binds to 0.
        /// Callers that need a real company code must check for zero themselves.
        /// </summary>
        [Required]
        public int Empresa { get; set; }

        /// <summary>
        /// Same rule for char: a missing value binds to '\0' and passes Required. This list model
        /// has no Range or pattern check, unlike the model above.
        /// </summary>
        [Required]
        public char TipoRetorno { get; set; }

        /// <summary>
        /// Recebe todos os códigos dos usuários separados por vírgula
        /// </summary>
        public string Selecionados { get; set; }
    }
}
