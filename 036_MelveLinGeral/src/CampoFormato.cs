/*
 * Holds a name and a type fixed at construction, plus an optional field name; getCampo returns
 * that field name, or the name when no field name was given.
 */
using NPOI.SS.Formula.Functions;

namespace MelveLin.Geral
{
    public class CampoFormato
    {
        private readonly string campo;

        public CampoFormato(string nome, string tipo, string campo = null)
        {
            this.nome = nome;
            this.tipo = tipo;
            this.campo = campo;
        }

        public string nome { get; }
        public string tipo { get; }

        public string getCampo()
        {
            return campo == null ? nome : campo;
        }


        public void setCampo(string campo)
        {

        }
    }
}
