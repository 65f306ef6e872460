/*
 * Validation shapes for vehicle other-expense records: one identifies the record to delete by
 * company, dealership, user, vehicle, document and counter, and the other carries a company and a
 * selection string.
 */
using MelveLin.Utils;
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo.Cadastro.Financeiro
{
    //Objeto utilizado no delete
    public class DeleteVeiOutrasDespesasModel
    {
        /// <summary>
        /// Ranges starting at 1 make the default 0 fail, so Empresa, Revenda and Documento are
        /// enforced by Range. Usuario and Contador accept 0.
        /// </summary>
        [Required(ErrorMessage = "É obrigatório informar a empresa da aplicação.")]
        [Range(1, 999999, ErrorMessage = "O campo aceita apenas valores entre 1 e 999999.")]
        public int Empresa { get; set; }
        [Required(ErrorMessage = "É obrigatório informar a revenda da aplicação.")]
        [Range(1, 99, ErrorMessage = "O campo aceita apenas valores entre 1 e 99.")]
        public int Revenda { get; set; }
        [Required(ErrorMessage = "É obrigatório informar o código do usuário logado na aplicação.")]
        [Range(0, 99999, ErrorMessage = "O campo aceita apenas valores entre 0 e 99999.")]
        public int Usuario { get; set; }
        [Required(ErrorMessage = "O campo 'Veículo' é obrigatório.")]
        [MaxLength(20, ErrorMessage = "O campo aceita no máximo 20 caracteres.")]
        public string Veiculo { get; set; }
        /// <summary>
        /// 9999999999 exceeds int, so the attribute uses its double overload: Documento 10000000000
        /// fails.
        /// </summary>
        [Required(ErrorMessage = "O campo 'Documento' é obrigatório.")]
        [Range(1, 9999999999, ErrorMessage = "O campo aceita apenas valores entre 1 e 9999999999.")]
        public Int64 Documento { get; set; }
        [Required(ErrorMessage = "O campo 'Contador' é obrigatório.")]
        [Range(0, 99999, ErrorMessage = "O campo aceita apenas valores entre 0 e 99999.")]
        public int Contador { get; set; }
    }
    // Objeto utilizado para Selecionar registro para edição/detalhar
    public class SelRegistroVeiOutrasDespesas
    {
        public int Empresa { get; set; }
        public string Selecionados { get; set; }
    }
}
