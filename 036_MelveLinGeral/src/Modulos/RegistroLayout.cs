/*
 * Builds one text line of an output file record from named field values and the per-field layout
 * metadata loaded for the record's process and record name. Callers get typed field holders
 * through FieldByName and set their Value. Reading Linha then gives a null value to every metadata
 * field that was never requested, and picks a builder by the record's file type: fixed width,
 * placeholder-separated, fixed with separators, or free form. Each builder finds a stored field's
 * metadata by name, skips fields that have none, formats the raw value by type and places it by
 * its 1-based Posicao.
 */
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Models.Geral;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace MelveLin.Geral.Modulos
{
    /// <summary>
    /// Holds the values for a single record. Every read of Linha rebuilds the line from the current
    /// contents of fields.
    /// </summary>
    public class RegistroLayout : IRegistroLayout
    {
        /// <summary>
        /// Record-level layout: file type, total record length and separator character, plus the
        /// process and record names that select the field metadata.
        /// </summary>
        private readonly GerRegistroCapaModel metadata;
        /// <summary>
        /// Field layouts loaded once in the constructor. Builders search this list by NomeCampo for
        /// each stored field, so a field name with no entry here is never written.
        /// </summary>
        private readonly List<GerRegistroCampoModel> fieldsMetadata;

        public string Linha
        {
            get
            {
                return GetLinha();
            }
        }

        /// <summary>
        /// Keyed by field name. Each value is a FieldRegistro&lt;T&gt; stored as object, so
        /// different fields can hold different T; GetFieldValue reads Value by reflection for that
        /// reason.
        /// </summary>
        private readonly Dictionary<string, object> fields = new();

        public RegistroLayout(GerRegistroCapaModel metadata)
        {
            this.metadata = metadata;
            // The field metadata comes from metadata.Processo and metadata.NomeRegistro, so both
            // must be set before construction.
            fieldsMetadata = new GerRegistroCampoModulo().ObterListaGerRegistroCampo(metadata.Processo, metadata.NomeRegistro);
        }

        /// <summary>
        /// Retorna o campo tipado pelo nome.
        /// </summary>
        public IFieldRegistro<T> FieldByName<T>(string name)
        {
            // The first request for a name fixes its holder type to T. Later requests must ask for
            // a compatible type, or the check below throws.
            if (!fields.TryGetValue(name, out var field))
            {
                field = new FieldRegistro<T>();
                fields[name] = field;
                return (IFieldRegistro<T>)field;
            }

            // This is reached when the same name was first requested with another T, for example
            // FieldByName<int>("X") followed by FieldByName<string>("X").
            if (field is not IFieldRegistro<T> fieldRegistro)
            {
                throw new InvalidOperationException($"Field [{metadata.NomeRegistro}.{name}] is not of type {typeof(T)}.");
            }

            return fieldRegistro;
        }

        /// <summary>
        /// Retorna o campo sem tipagem fixa (objeto) — usado na montagem genérica do layout.
        /// </summary>
        public IFieldRegistro<object> FieldByName(string name)
        {
            // Requests the holder as object. AnalysisFieldsNotCalled uses this only for names not
            // yet present, so it never reaches the type-mismatch exception.
            return FieldByName<object>(name);
        }

        /// <summary>
        /// Retorna o valor bruto armazenado no campo identificado por <paramref name="name"/>.
        /// </summary>
        /// <exception cref="KeyNotFoundException">Quando o campo nao foi registrado durante o processamento.</exception>
        private object GetFieldValue(string name)
        {
            if (fields.TryGetValue(name, out var field))
            {
                // Reflection reads Value without knowing the T the field was created with.
                var propertyInfo = field.GetType().GetProperty("Value");
                return propertyInfo.GetValue(field, null);
            }

            throw new KeyNotFoundException($"Field [{metadata.NomeRegistro}.{name}] not found.");
        }

        /// <summary>
        /// Para cada metadado de layout (GerRegistroCampo) que NAO teve <c>FieldByName(…)</c> chamado
        /// durante o processamento, registra um campo vazio (Value = null). Isso evita KeyNotFoundException
        /// em GetFieldValue e preenche o campo no arquivo de saida com o valor padrao.
        /// </summary>
        private void AnalysisFieldsNotCalled()
        {
            // Repeated reads of Linha add nothing after the first, because the names are already
            // present. Names that callers added without matching metadata stay in fields, and the
            // builders skip them.
            fieldsMetadata
                .Where(x => !fields.ContainsKey(x.NomeCampo))
                .ToList()
                .ForEach(x => FieldByName(x.NomeCampo).Value = null);
        }

        /// <summary>
        /// Despacha a montagem da linha final conforme o tipo de arquivo definido em <see cref="metadata.TipoArquivo"/>
        /// (Fixo, Separado, FixoSeparado ou outros).
        /// </summary>
        private string GetLinha()
        {
            // Must run before any builder, because each builder calls GetFieldValue, which throws
            // for a name missing from fields.
            AnalysisFieldsNotCalled();

            if (metadata.TipoArquivo == GerRegistroCapaTipoArquivo.Fixo)
            {
                return ObterLinhaLayoutFixo();
            }
            else if (metadata.TipoArquivo == GerRegistroCapaTipoArquivo.Separado)
            {
                return ObterLinhaLayoutSeparado();
            }
            else if (metadata.TipoArquivo == GerRegistroCapaTipoArquivo.FixoSeparado)
            {
                return ObterLinhaLayoutFixoSeparado();
            }
            else
            {
                return ObterLinhaLayoutOutros();
            }
        }

        /// <summary>
        /// Monta a linha no formato Fixo (insere cada campo na posição determinada por <see cref="GerRegistroCampoModel.Posicao"/>
        /// e aplica formatação/tamanho/alinhamento conforme os metadados do registro).
        /// </summary>
        private string ObterLinhaLayoutFixo()
        {
            string linha = string.Empty;
            // With a record length, the line starts as that many spaces and fields overwrite it in
            // place. Without one, the line starts empty and InsereCampo grows it with each field.
            if (metadata.TamanhoRegistro != null && metadata.TamanhoRegistro != 0)
            {
                linha = string.Concat(Enumerable.Repeat(" ", metadata.TamanhoRegistro.Value));
            }

            // Fields are visited in dictionary enumeration order. Where two fields' ranges
            // overlap, the one visited later wins.
            foreach (var (item, registro) in from item in fields
                                             let registro = fieldsMetadata.Find(x => x.NomeCampo == item.Key)
                                             where registro != null
                                             select (item, registro))
            {
                // Each value is formatted to its metadata width before insertion. For example,
                // Integer "42" with Tamanho 5, right alignment and fill '0' becomes "00042" and is
                // written starting at column Posicao.
                linha = InsereCampo(
                   FormataTexto(new ParametrosFormataTextoModel
                   {
                       Valor = GetFieldValue(item.Key),
                       Tipo = registro.Tipo,
                       Tamanho = registro.Tamanho,
                       Decimais = registro.Decimais,
                       Alinhamento = registro.Alinhamento,
                       FormatoData = registro.FormatoData,
                       CaracterPreenchimento = registro.Preencher,
                       ValorPadrao = registro.ValDefault
                   }), linha, registro.Posicao);
            }

            if (metadata.TamanhoRegistro != null && metadata.TamanhoRegistro != 0)
            {
                linha = linha.Copy(0, linha.Length);
            }

            return linha;
        }

        /// <summary>
        /// Monta a linha no formato Separado (template com posições marcadas no formato <c>_N_</c>).
        /// </summary>
        private string ObterLinhaLayoutSeparado()
        {
            string linha = string.Empty;
            string campo;

            var template = new StringBuilder();
            // The template has one placeholder per stored field, numbered 1 to fields.Count and
            // each followed by the separator. With three fields and ';' it starts as
            // "_1_;_2_;_3_;".
            for (int i = 0; i < fields.Count; i++)
            {
                template.Append($"_{i + 1}_{metadata.CaracterSeparador.Value}");
            }

            linha = template.ToString().Copy(0, template.Length - 1);

            foreach (var (item, registro) in from item in fields
                                             let registro = fieldsMetadata.Find(x => x.NomeCampo == item.Key)
                                             where registro != null
                                             select (item, registro))
            {
                // Separated output uses the FormataValor family, which neither pads nor truncates
                // to Tamanho. Float values use the field's own decimal separator.
                campo = FormataValor(GetFieldValue(item.Key), registro.Tipo, registro.Decimais, registro.SeparadorDecimal.ToString(), registro.FormatoData, registro.ValDefault);

                // Posicao selects which numbered slot the value fills, independent of the field's
                // place in the dictionary.
                linha = linha.Replace($"_{registro.Posicao}_", campo);
            }

            // Slots no field filled are removed, leaving empty columns. With slots 1 and 3 filled
            // with "A" and "C", "_1_;_2_;_3_" becomes "A;;C".
            for (int i = 0; i < fields.Count; i++)
            {
                linha = linha.Replace($"_{i + 1}_", "");
            }

            return linha;
        }

        /// <summary>
        /// Monta a linha no formato FixoSeparado (fixo com o separador acrescentado após cada campo).
        /// </summary>
        private string ObterLinhaLayoutFixoSeparado()
        {
            string linha = string.Empty;

            // Fixed-with-separator output is built only when a record length is set. Otherwise the
            // result is an empty string.
            if (metadata.TamanhoRegistro != 0)
            {
                linha = string.Concat(Enumerable.Repeat(" ", metadata.TamanhoRegistro.Value));
                foreach (var (item, registro) in from item in fields
                                                 let registro = fieldsMetadata.Find(x => x.NomeCampo == item.Key)
                                                 where registro != null
                                                 select (item, registro))
                {
                    // The separator is attached to the formatted field before insertion, so it
                    // lands right after the field's Tamanho characters. Posicao values must leave
                    // one column between fields for it.
                    linha = InsereCampo(
                   FormataTexto(new ParametrosFormataTextoModel
                   {
                       Valor = GetFieldValue(item.Key),
                       Tipo = registro.Tipo,
                       Tamanho = registro.Tamanho,
                       Decimais = registro.Decimais,
                       Alinhamento = registro.Alinhamento,
                       FormatoData = registro.FormatoData,
                       CaracterPreenchimento = registro.Preencher,
                       ValorPadrao = registro.ValDefault
                   }) + metadata.CaracterSeparador, linha, registro.Posicao);
                }
                linha = linha.Copy(0, linha.Length - 1);
            }

            return linha;
        }

        private string ObterLinhaLayoutOutros()
        {
            string linha = string.Empty;

            // Free-form output places each field relative to the line built so far and appends the
            // separator after each field. The line keeps growing in visiting order.
            foreach (var (item, registro) in from item in fields
                                             let registro = fieldsMetadata.Find(x => x.NomeCampo == item.Key)
                                             where registro != null
                                             select (item, registro))
            {
                // If Posicao is past the current end, InsereCampo pads with spaces up to it.
                // Otherwise the value overwrites existing characters, including earlier
                // separators.
                var campoAux = InsereCampo(
                    FormataTexto(new ParametrosFormataTextoModel
                    {
                        Valor = GetFieldValue(item.Key),
                        Tipo = registro.Tipo,
                        Tamanho = registro.Tamanho,
                        Decimais = registro.Decimais,
                        Alinhamento = registro.Alinhamento,
                        FormatoData = registro.FormatoData,
                        CaracterPreenchimento = registro.Preencher,
                        ValorPadrao = registro.ValDefault
                    }), linha, registro.Posicao);

                linha = campoAux + metadata.CaracterSeparador.Value;
            }

            return linha.Copy(0, linha.Length - 1);
        }

        /// <summary>
        /// Insere o campo <paramref name="campo"/> dentro da string <paramref name="registro"/> na posição
        /// <paramref name="posicao"/> (1-based, alinhado aos metadados do layout).
        /// </summary>
        private static string InsereCampo(string campo, string registro, int posicao)
        {
            var campoAux = registro;

            // Padding with posicao - 1 - Length spaces puts the field's first character at index
            // posicao - 1. For a 3-character registro and posicao 6, two spaces are added and the
            // field starts at column 6.
            if (campoAux.Length < posicao)
            {
                campoAux += string.Concat(Enumerable.Repeat(" ", posicao - 1 - campoAux.Length));
                campoAux += campo;
            }
            else
            {
                // Overwrite branch: characters are replaced from index posicao - 1, and the string
                // never grows. Writing "xyz" at posicao 7 into "ABCDEFGH" gives "ABCDEFxy", with
                // "z" dropped.
                var charArray = campoAux.ToCharArray();
                for (int charIndex = 0; charIndex < charArray.Length; charIndex++)
                {
                    var idx = charIndex + posicao - 1;
                    // An empty or null campo leaves registro unchanged. The bounds checks stop the
                    // loop at the end of either campo or registro.
                    if (!string.IsNullOrEmpty(campo) && campo.Length > charIndex && idx < charArray.Length)
                    {
                        charArray[idx] = campo[charIndex];
                    }
                }

                campoAux = new string(charArray);
            }

            return campoAux;
        }

        /// <summary>
        /// Formata um texto para preencher um campo com tamanho fixo, aplicando padding
        /// (esquerda ou direita) com o caractere <paramref name="caracterAcrescentar"/>.
        /// </summary>
        public static string FormataCampo(string texto, int tamanhoDesejado, char? alinhamento = null, char caracterAcrescentar = ' ')
        {
            int tamAcrescentar, tamTexto;

            // When no alignment is given, the text is left-aligned, which means padding goes on
            // the right.
            alinhamento ??= GerRegistroCampoAlinhamento.Esquerda;

            if (string.IsNullOrEmpty(texto))
            {
                texto = string.Empty;
            }
            tamTexto = texto.Length;

            // Longer text is never cut; only shorter text is padded. For example, "AB" to size 4
            // gives "AB  ", but "ABCDEF" to size 4 stays "ABCDEF".
            tamAcrescentar = tamanhoDesejado - tamTexto;
            tamAcrescentar = tamAcrescentar < 0 ? 0 : tamAcrescentar;

            // A NUL fill character, the default value of char, is treated as a space.
            if (caracterAcrescentar == '\0')
            {
                caracterAcrescentar = ' ';
            }

            if (alinhamento == (char?)GerRegistroCampoAlinhamento.Esquerda)
            {
                texto = texto[..tamTexto] + new string(caracterAcrescentar, tamAcrescentar);
            }
            else
            {
                texto = new string(caracterAcrescentar, tamAcrescentar) + texto[..tamTexto];
            }

            return texto;
        }

        /// <summary>
        /// Ponto de entrada centralizado para formatacao de texto a partir de um valor e dos metadados
        /// do campo (tipo, tamanho, decimais, alinhamento, formato da data).
        /// </summary>
        public static string FormataTexto(ParametrosFormataTextoModel parametros)
        {
            // A null fill character in the parameters becomes a space. Only the String and Integer
            // paths use ValorPadrao, and the Date path ignores Tamanho and Alinhamento.
            char caracterPreenchimento = parametros.CaracterPreenchimento ?? ' ';

            if (parametros.Tipo == GerRegistroCampoTipo.String)
            {
                return FormataTextoString(parametros.Valor?.ToString(), parametros.Tamanho, parametros.Alinhamento, parametros.ValorPadrao, caracterPreenchimento);
            }
            else if (parametros.Tipo == GerRegistroCampoTipo.Integer)
            {
                return FormataTextoInteger(parametros.Valor?.ToString(), parametros.Tamanho, parametros.Alinhamento, parametros.ValorPadrao, caracterPreenchimento);
            }
            else if (parametros.Tipo == GerRegistroCampoTipo.Float)
            {
                return FormataTextoFloat(parametros.Valor?.ToString(), parametros.Tamanho, parametros.Decimais, parametros.Alinhamento, caracterPreenchimento);
            }
            else if (parametros.Tipo == GerRegistroCampoTipo.Date)
            {
                return FormataTextoDate(parametros.Valor?.ToString(), parametros.FormatoData, caracterPreenchimento);
            }

            // A type code matching none of the four known types produces an empty field.
            return string.Empty;
        }

        private static string FormataTextoString(string valor, int tamanho, char alinhamento, string valorPadrao, char caracterPreenchimento)
        {
            // The default is used only for null or empty values. Whitespace-only text is kept as
            // given.
            if (string.IsNullOrEmpty(valor))
            {
                if (!string.IsNullOrEmpty(valorPadrao))
                {
                    valor = valorPadrao;
                }
            }

            return FormataCampo(valor, tamanho, alinhamento, caracterPreenchimento);
        }

        private static string FormataTextoInteger(string valor, int tamanho, char alinhamento, string valorPadrao, char caracterPreenchimento)
        {
            // Text that does not parse becomes 0, and so does null.
            if (!int.TryParse(valor, out int value))
            {
                value = 0;
            }
            if (!int.TryParse(valorPadrao, out int valorPadraoInt))
            {
                valorPadraoInt = 0;
            }

            // A value of 0, whether given or from failed parsing, is replaced by a nonzero
            // default. With valor "0" and valorPadrao "7" the field becomes "7".
            if ((value == 0) && (valorPadraoInt != 0))
            {
                value = valorPadraoInt;
            }

            return FormataCampo(value.ToString(), tamanho, alinhamento, caracterPreenchimento);
        }

        private static string FormataTextoFloat(string valor, int tamanho, int quantidadeDecimais, char alinhamento, char caracterPreenchimento)
        {
            string format = string.Empty;
            // The value is parsed with the current culture's number rules.
            if (decimal.TryParse(valor, out decimal value))
            {
                if (quantidadeDecimais > 0)
                {
                    // The number of zeros after the point equals the field's Decimais. For
                    // example, 2 gives the format "0.00".
                    format = "." + string.Concat(Enumerable.Repeat("0", quantidadeDecimais));
                }

                format = "0" + format;

                // Removing both '.' and ',' leaves an implied decimal point whatever the culture's
                // separator. For example, 12.5 with two decimals gives "12.50" or "12,50", then
                // "1250", and is then padded to Tamanho.
                return FormataCampo(value.ToString(format).Replace(".", "").Replace(",", ""), tamanho, alinhamento, caracterPreenchimento);
            }
            else
            {
                return FormataCampo("0", tamanho, alinhamento, caracterPreenchimento);
            }
        }

        private static string FormataTextoDate(string valor, string formatoData, char caracterPreenchimento)
        {
            // With no format given, dates default to day, month and four-digit year.
            if (string.IsNullOrEmpty(formatoData))
            {
                formatoData = "ddmmyyyy";
            }

            // In .NET date formats "mm" means minutes and "MM" means months, so "mm" is turned
            // into months. The exact format "HHmmss" is the one exception, where "mm" stays
            // minutes.
            if (!formatoData.Equals("HHmmss"))
            {
                formatoData = formatoData.Replace("mm", "MM");
            }

            if (valor != null)
            {
                // Dates are parsed with pt-BR rules, so "05/03/2024" is read as 5 March.
                if (DateTime.TryParse(valor, CultureInfo.GetCultureInfo("pt-BR"), DateTimeStyles.None, out DateTime value) || !valor.Equals("0"))
                {
                    // After the earlier step, "hhnnss" still has no "mm", so "nn" is turned into
                    // minutes here, giving 12-hour hours, minutes and seconds.
                    if (formatoData.Equals("hhnnss"))
                    {
                        formatoData = formatoData.Replace("nn", "mm");
                    }

                    return value.ToString(formatoData);
                }
            }

            // Reached when valor is null, or when it is "0" and does not parse as a date. Every d,
            // m, y, h, n and s in the format, matched case-insensitively, becomes the fill
            // character. "ddMMyyyy" with '0' gives "00000000". Each replacement has a 100 ms regex
            // timeout.
            return Regex.Replace(Regex.Replace(Regex.Replace(Regex.Replace(Regex.Replace(Regex.Replace(formatoData, "d", caracterPreenchimento.ToString(), RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(100)), "m", caracterPreenchimento.ToString(), RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(100)), "y", caracterPreenchimento.ToString(), RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(100)), "h", caracterPreenchimento.ToString(), RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(100)), "n", caracterPreenchimento.ToString(), RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(100)), "s", caracterPreenchimento.ToString(), RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(100));
        }

        public static string FormataValorString(dynamic pValor, string valorPadrao = "")
        {
            string value = string.Empty;

            if (pValor != null)
            {
                value = pValor.ToString();
            }

            // A null value has already become empty, so it takes the default here as well.
            if (value is null || string.IsNullOrEmpty(value.ToString()))
            {
                if (!string.IsNullOrEmpty(valorPadrao))
                {
                    value = valorPadrao;
                }
            }

            // The result is trimmed, so a whitespace-only value comes out as "".
            return value?.Trim() ?? "";
        }

        public static string FormataValorInteger(dynamic pValor, string pPadrao = "")
        {
            // Same rule as FormataTextoInteger without padding. Unparsable text or null counts as
            // 0, and 0 takes any nonzero default.
            if (!int.TryParse(pValor?.ToString(), out int value))
            {
                value = 0;
            }

            if (!int.TryParse(pPadrao, out int valorPadrao))
            {
                valorPadrao = 0;
            }

            if ((value == 0) && (valorPadrao != 0))
            {
                value = valorPadrao;
            }

            return value.ToString();
        }

        public static string FormataValorFloat(dynamic pValor, int pDecimais, string pSeparadorDecimal)
        {
            string format = string.Empty;

            // The value is parsed as double with the current culture. Unparsable text or null
            // becomes 0.
            if (!double.TryParse(pValor?.ToString(), out double value))
            {
                value = 0;
            }

            if (pDecimais > 0)
            {
                format = "." + new string('0', pDecimais);
            }

            format = "0" + format;

            // Only a comma in the formatted text is replaced. For example, under a comma-decimal
            // culture, 3.5 with two decimals and separator "." gives "3.50".
            return value.ToString(format).Replace(",", pSeparadorDecimal);
        }

        public static string FormataValorDate(dynamic pValor, string pFormatoData)
        {
            if (string.IsNullOrEmpty(pFormatoData))
            {
                pFormatoData = "ddmmyyyy";
            }

            // Unlike FormataTextoDate, every "mm" here becomes months, including in "HHmmss".
            pFormatoData = pFormatoData.Replace("mm", "MM");

            // A null value is compared as "0", so null and "0" both fall through to the
            // zero-filled format below.
            if (DateTime.TryParse(pValor?.ToString(), out DateTime date) || (pValor?.ToString() ?? "0") != "0")
            {
                return date.ToString(pFormatoData);
            }

            // Each date and time letter, matched case-insensitively, becomes '0'. For example,
            // "ddMMyyyy" gives "00000000".
            return Regex.Replace(Regex.Replace(Regex.Replace(Regex.Replace(Regex.Replace(Regex.Replace(pFormatoData, "d", "0", RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(100)), "m", "0", RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(100)), "y", "0", RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(100)), "h", "0", RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(100)), "n", "0", RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(100)), "s", "0", RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(100));
        }

        /// <summary>
        /// Despacha a formatacao do valor conforme o tipo declarado no registro do layout
        /// (String, Integer, Float ou Date).
        /// </summary>
        public static string FormataValor(dynamic pValor, char pTipo, int pDecimais, string pSeparadorDecimal, string pFormatoData, string pPadrao = "")
        {
            // Used by the Separado builder. An unknown type code produces an empty field, and
            // pPadrao applies only to the String and Integer types.
            if (pTipo == GerRegistroCampoTipo.String)
            {
                return FormataValorString(pValor, pPadrao);
            }
            else if (pTipo == GerRegistroCampoTipo.Integer)
            {
                return FormataValorInteger(pValor, pPadrao);
            }
            else if (pTipo == GerRegistroCampoTipo.Float)
            {
                return FormataValorFloat(pValor, pDecimais, pSeparadorDecimal);
            }
            else if (pTipo == GerRegistroCampoTipo.Date)
            {
                return FormataValorDate(pValor, pFormatoData);
            }

            return string.Empty;
        }
    }
}
