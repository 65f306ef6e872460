/*
 * Describes an interest recorded against a Contato under an Empresa and Revenda.
 * UpdateNovoUsadoModel carries only those three keys plus the NovoUsado value to change.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiAtendimentoInteresseModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        /// <summary>
        /// Contato is long in both classes, while the ids around it are int.
        /// </summary>
        public long Contato { get; set; }

        public int Usuario { get; set; }

        public string VeiModeloNome { get; set; }

        public int VeiQtd { get; set; }

        public int VeiPossibilidadeVenda { get; set; }

        public char VeiNovoUsado { get; set; }

        public DateTime? VeiPrevisaoCompra { get; set; }

        public char VeiTipoMoeda { get; set; }

        public DateTime? DataRegistro { get; set; }

        public string Cor { get; set; }

        public int? Departamento { get; set; }

        public string PlacaVeiInteresse { get; set; }

        public string CategoriaInteresse { get; set; }

        public string VeiCombustivel { get; set; }

        public int? Ano { get; set; }
    }

    public class UpdateNovoUsadoModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public long Contato { get; set; }

        /// <summary>
        /// NovoUsado is char? here, but VeiNovoUsado is a non-nullable char in
        /// VeiAtendimentoInteresseModel. A null must be resolved before copying one into the other.
        /// </summary>
        public char? NovoUsado { get; set; }
    }
}
