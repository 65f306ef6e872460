/*
 * Plain parameter holder of settable values, with no logic or validation of its own.
 */
namespace MelveLin.Oficina.Model
{
    public class ParamSelecionaPecasModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int Usuario { get; set; }

        public int NroOs { get; set; }

        /// <summary>
        /// This is a single char, which is '\0' when left unset.
        /// </summary>
        public char Situacao { get; set; }

        public int NroLancamento { get; set; }

        public int Mecanico { get; set; }

        /// <summary>
        /// These bool flags are false unless a caller sets them.
        /// </summary>
        public bool EncerrarOSPorSolicitacao { get; set; }

        public bool TodosRegistros { get; set; }

        public bool QuadroSelrozo { get; set; }
    }
}
