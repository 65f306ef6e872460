/*
 * Two independent shapes. GerCardsUsuariosModel describes one card with its name, description,
 * active flag and users, and PermissoesCards holds one boolean per card area.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class GerCardsUsuariosModel
    {
        public int Card { get; set; }
        public string Nome { get; set; }
        public string Descricao { get; set; }
        public char Ativo { get; set; }
        /// <summary>
        /// All users are held in one string, so any splitting into separate users happens outside
        /// this class.
        /// </summary>
        public string Usuarios { get; set; }
    }

    /// <summary>
    /// All sixteen flags are plain bools, so every flag starts false until it is set.
    /// </summary>
    public class PermissoesCards
    {
        public bool Autoshop { get; set; }
        public bool ModuloVeiculos { get; set; }
        public bool ModuloOficina { get; set; }
        public bool ModuloPecas { get; set; }
        public bool ModuloFabrica { get; set; }
        public bool ModuloRelatorios { get; set; }
        public bool AcessosSistemas { get; set; }
        public bool AprovacaoPropostas { get; set; }
        public bool AvaliacaoSeminovos { get; set; }
        public bool ConsultaEstoque { get; set; }
        public bool ConsultaGerencial { get; set; }
        public bool ManutencaoUsuario { get; set; }
        public bool RelatorioPlanoContas { get; set; }
        public bool Uber { get; set; }
        public bool VisualizacaoOs { get; set; }
        public bool ConsultaCustoVeiculo { get; set; }
    }
}
