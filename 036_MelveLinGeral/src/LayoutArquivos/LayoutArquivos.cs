/*
 * Turns lines of fixed-width, delimited or fixed-with-separator text files into typed field
 * values, using layout definitions read from registered record headers and field lists.
 * Layout.CarregarLayout builds one Registro per header, each holding its Campo list.
 * Registro.SetLinha then parses a line into those Campos through Util.ValorCampo, records a
 * message for each field that fails, and finally resolves de-para mappings. Fields are handled in
 * list order. A Registro's Tipo decides how Inicio is read: as a 1-based character position with
 * Tamanho in the fixed layouts, or as a 1-based column number in the separated one.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral.LayoutArquivos.Enums;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.LayoutArquivos.Utils;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Geral.LayoutArquivos
{
    /// <summary>
    /// Holds one record definition and, after SetLinha, the parsed values of one line; the order of
    /// Campos is the order in which fields are parsed and mapped.
    /// </summary>
    public class Registro
    {
        public int Tamanho { get; set; }
        public string Nome { get; set; }
        public string Linha { get; set; }
        public TipoLayout Tipo { get; set; }
        public char Separador { get; set; }
        public Layout Layout { get; set; }
        public List<Campo> Campos { get; set; } = new List<Campo>();
        /// <summary>
        /// Layout.CriarRegistro adds at most one command to each of these SQL lists, and only when
        /// the header's command text is non-empty.
        /// </summary>
        public List<string> SqlUpdate { get; set; } = new List<string>();
        public List<string> SqlInsert { get; set; } = new List<string>();
        public List<string> SqlDelete { get; set; } = new List<string>();

        /// <summary>
        /// Collects one message per failing field; it is cleared at the start of every SetLinha, so
        /// it reflects only the latest line.
        /// </summary>
        private readonly List<string> mensagens = new List<string>();

        public Registro() { }

        /// <summary>
        /// Returns the first field whose Nome matches exactly, case-sensitive; a missing name
        /// raises ArgumentNullException carrying the message instead of returning null.
        /// </summary>
        public Campo FieldByName(string name)
        {
            return Campos.Find(c => c.Nome == name) ?? throw new ArgumentNullException($"Campo {name} não existe!");
        }

        /// <summary>
        /// Parses Value into every Campo in list order. Each field is isolated: an exception while
        /// reading it is caught, logged through TratarExcecao and marks only that field IsNull, so
        /// one bad column does not stop the rest.
        /// </summary>
        public void SetLinha(string Value)
        {
            mensagens.Clear();
            int i = 0;
            // With no fields the method returns before VerificarReferencia, leaving mensagens
            // empty.
            if (!Campos.IsAny()) return;

            for (int j = 0; j < Campos.Count; j++)
            {
                Campo fCampo = Campos[j];
                // After the loop, i holds the index of the last field, which the FixoSeparado trim
                // below relies on.
                i = j;

                try
                {
                    fCampo.Valor = ObterValorCampo(fCampo, Value);
                    fCampo.IsNull = false;
                }
                catch
                {
                    TratarExcecao(j, fCampo, Value);
                    fCampo.IsNull = true;
                }
            }

            // In FixoSeparado each value gets the separator appended, so the last field has it
            // removed here; e.g. "ABC;" becomes "ABC". A last field that failed is left untouched.
            if (Tipo == TipoLayout.FixoSeparado && !Campos[i].IsNull)
            {
                var field = Campos[i];
                var valor = Campos[i].Valor.ToString();
                field.Valor = valor.Substring(0, valor.Length - 1);
            }

            // Runs only after every field is parsed, so de-para lookups can read the other fields'
            // values.
            VerificarReferencia();
        }

        /// <summary>
        /// Cuts the raw text for one field and converts it. For fixed types, Inicio 5 with Tamanho
        /// 3 reads Value.Substring(4, 3); a line shorter than Inicio - 1 + Tamanho makes Substring
        /// throw, and SetLinha catches that.
        /// </summary>
        private object ObterValorCampo(Campo fCampo, string Value)
        {
            bool valueIsNull = false;
            object valor = null;

            switch (Tipo)
            {
                case TipoLayout.Separado:
                    valor = Util.ValorCampo(ref valueIsNull, fCampo.TiraBrancos, fCampo.TiraCaracterEspeciais, Util.SeparaCampos(Value, fCampo.Inicio, Separador), fCampo.Tipo, fCampo.Decimais, fCampo.FormatoData);
                    break;
                case TipoLayout.Fixo:
                case TipoLayout.FixoSeparado:
                    valor = Util.ValorCampo(ref valueIsNull, fCampo.TiraBrancos, fCampo.TiraCaracterEspeciais, Value.Substring(fCampo.Inicio - 1, fCampo.Tamanho), fCampo.Tipo, fCampo.Decimais, fCampo.FormatoData);
                    if (Tipo == TipoLayout.FixoSeparado)
                        valor = $"{valor}{Separador}";
                    break;
            }

            return valor;
        }

        /// <summary>
        /// Builds the error message with the raw text of the field; i is shown 1-based. This is
        /// called from inside a catch, so for a line too short only the available text is shown.
        /// </summary>
        private void TratarExcecao(int i, Campo fCampo, string Value)
        {
            var posicaoCampo = "";
            switch (Tipo)
            {
                case TipoLayout.Fixo:
                    posicaoCampo = Trecho(Value, fCampo.Inicio, fCampo.Tamanho);
                    break;
                case TipoLayout.Separado:
                    posicaoCampo = Util.SeparaCampos(Value, fCampo.Inicio, Separador);
                    break;
                case TipoLayout.FixoSeparado:
                    posicaoCampo = Trecho(Value, fCampo.Inicio, fCampo.Tamanho) + Separador;
                    break;
            }

            mensagens.Add($"Campo: [{fCampo.Nome}] Posição do Campo: [{i + 1}] Conteúdo: [{posicaoCampo}]");
        }

        /// <summary>
        /// A start below 1 yields an empty excerpt instead of calling CNPUtils.Copy.
        /// </summary>
        private static string Trecho(string Value, int inicio, int tamanho)
        {
            return inicio < 1 ? "" : CNPUtils.Copy(Value, inicio, tamanho);
        }

        /// <summary>
        /// For each field with DePara entries, replaces its value with ValorDePara(); when
        /// OrigemPara is Campo, that result is used as another field's name and that field's Valor
        /// is copied. Fields are walked by index, so a referenced field later in the list still
        /// holds its parsed value rather than its mapped one. An unknown name throws from
        /// FieldByName.
        /// </summary>
        private void VerificarReferencia()
        {
            for (int i = 0; i < Campos.Count; i++)
            {
                if (Campos[i].DePara.Count > 0)
                {
                    Campos[i].Valor = Campos[i].ValorDePara();
                    if (Campos[i].OrigemPara == TipoOrigem.Campo)
                    {
                        Campos[i].Valor = FieldByName(Campos[i].Valor.ToString()).Valor;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Container of record definitions for one process, filled from the database by CarregarLayout.
    /// </summary>
    public class Layout
    {
        public List<Registro> Registros { get; set; }

        public Layout() => Registros = new List<Registro>();

        public Registro RegistroByName(string name) => Registros.Find(r => r.Nome == name) ?? throw new ArgumentNullException($"Registro {name} não existe!");

        /// <summary>
        /// Replaces all records: it clears Registros first, then builds a Registro for each header
        /// returned for the process and record name. Fields are appended in the order
        /// ObterListaGerRegistroCampo returns them. A null header list raises
        /// InvalidOperationException; an unknown TipoArquivo raises ArgumentException and leaves
        /// Registros partly filled.
        /// </summary>
        public void CarregarLayout(string nomeProcesso, string nomeRegistro)
        {
            Registros.Clear();
            var registroCampoModulo = new GerRegistroCampoModulo();
            foreach (var capa in new GerRegistroCapaModulo().ListarGerRegistroCapa(nomeProcesso, nomeRegistro) ?? throw new InvalidOperationException($"Não há processo [{nomeProcesso}] cadastrado."))
            {
                var registro = CriarRegistro(capa);

                foreach (var campo in registroCampoModulo.ObterListaGerRegistroCampo(nomeProcesso, registro.Nome))
                {
                    Campo newCampo = CriarCampo(campo, registro.Tipo);
                    registro.Campos.Add(newCampo);
                }

                Registros.Add(registro);
            }
        }

        private Registro CriarRegistro(GerRegistroCapaModel model)
        {
            // A missing TamanhoRegistro becomes 0 and a missing separator becomes a space.
            var registro = new Registro
            {
                Nome = model.NomeRegistro,
                Tamanho = model.TamanhoRegistro.GetValueOrDefault(),
                Separador = model.CaracterSeparador.GetValueOrDefault(' '),
                Tipo = ObterTipoLayout(model.TipoArquivo)
            };

            if (!string.IsNullOrEmpty(model.ComandoUpdate)) registro.SqlUpdate.Add(model.ComandoUpdate);
            if (!string.IsNullOrEmpty(model.ComandoInsert)) registro.SqlInsert.Add(model.ComandoInsert);
            if (!string.IsNullOrEmpty(model.ComandoDelete)) registro.SqlDelete.Add(model.ComandoDelete);

            return registro;
        }

        private TipoLayout ObterTipoLayout(string tipoLayout)
        {
            // Only the exact codes F, S and FS are accepted; any difference in case or spacing
            // throws.
            return tipoLayout switch
            {
                "F" => TipoLayout.Fixo,
                "S" => TipoLayout.Separado,
                "FS" => TipoLayout.FixoSeparado,
                _ => throw new ArgumentException($"Tipo de arquivo desconhecido: {tipoLayout}"),
            };
        }

        private Campo CriarCampo(GerRegistroCampoModel campoModel, TipoLayout tipoLayout)
        {
            var campo = new Campo
            {
                Nome = campoModel.NomeCampo,
                Tipo = ObterTipoCampo(campoModel.Tipo),
                Inicio = campoModel.Posicao,
                Decimais = campoModel.Decimais,
                FormatoData = campoModel.FormatoData,
                Padrao = campoModel.ValDefault
            };

            // Width, alignment and padding matter only for fixed layouts; padding defaults to a
            // space for String fields and to '0' for every other type.
            if (tipoLayout == TipoLayout.Fixo || tipoLayout == TipoLayout.FixoSeparado)
            {
                campo.Tamanho = campoModel.Tamanho;
                campo.Alinhamento = ObterTipoAlinhamento(campoModel.Alinhamento);
                campo.Preencher = campoModel.Preencher ?? (campo.Tipo == TipoCampo.String ? ' ' : '0');
            }

            // For delimited layouts the field's Separador holds the decimal separator, not the
            // column separator.
            if (tipoLayout == TipoLayout.Separado)
                campo.Separador = campoModel.SeparadorDecimal;

            return campo;
        }

        /// <summary>
        /// Any code other than D, F or I, including lowercase letters, falls back to String.
        /// </summary>
        private TipoCampo ObterTipoCampo(char tipoCampo)
        {
            return tipoCampo switch
            {
                'D' => TipoCampo.Date,
                'F' => TipoCampo.Float,
                'I' => TipoCampo.Integer,
                _ => TipoCampo.String,
            };
        }

        /// <summary>
        /// Only 'D' gives Direita; 'E' and every other code give Esquerda.
        /// </summary>
        private TipoAlinhamento ObterTipoAlinhamento(char tipoAlinhamento)
        {
            return tipoAlinhamento switch
            {
                'D' => TipoAlinhamento.Direita,
                'E' => TipoAlinhamento.Esquerda,
                _ => TipoAlinhamento.Esquerda,
            };
        }
    }
}
