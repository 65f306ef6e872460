/*
 * Builds a multi-choice picker over a fixed list of 41 schedule field names, and also carries
 * JSON-mapped properties that describe one column entry. The SQL chains one single-row SELECT per
 * field with UNION, giving each row an Ordem number from 0 to 40 and the field name in Campo. The
 * instance method adapts that SQL to the connected database, sets up a SelRegistro keyed by the
 * field name, and calls execute() before returning it. None of the instance properties feed into
 * that method.
 */
using System;
using System.Linq;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils;
using Newtonsoft.Json;
using System.Dynamic;
using System.Data.Common;
using System.ComponentModel;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// Each property marked DefaultValueHandling.Ignore is left out of Newtonsoft output while it
    /// holds its default value.
    /// </summary>
    public class SelRegistroAgendaEntregaVeiculosDadosAgendamento
    {
        /// <summary>
        /// The default is 0, so an entry with RowIndex 0 is omitted when serialized and reads back
        /// as 0.
        /// </summary>
        [JsonProperty("RowIndex", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int RowIndex { get; set; }
        /// <summary>
        /// Descricao and Column are dropped from output only while null; an empty string is still
        /// written.
        /// </summary>
        [JsonProperty("Descricao", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Descricao { get; set; }
        [JsonProperty("Column", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Column { get; set; }
        /// <summary>
        /// DefaultValue(null) sets null as the value that Ignore compares against, so both true and
        /// false are written and only null is dropped.
        /// </summary>
        [DefaultValue(null)]
        [JsonProperty("MultiplaEscolha", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool? MultiplaEscolha { get; set; }
        /// <summary>
        /// With no JsonProperty attribute, this property follows the serializer's own settings.
        /// Inside SelRegistroDadosAgendamento, the parameter of the same name hides it.
        /// </summary>
        public string Selecionados { get; set; }

        /// <summary>
        /// The key column is Campo, a string, which is why fChaveTipoString is true, and the
        /// description column is Ordem. A selection is therefore expressed in field names such as
        /// 'Chassi', not in the Ordem numbers. The parameter goes straight into fSelecionados.
        /// </summary>
        public SelRegistro SelRegistroDadosAgendamento(string Selecionados)
        {
            //montando o sql
            string commandText = @"Select 0 Ordem, 'Sequencia' Campo
                                    from dual
                                    union
                                    Select 1 Ordem, 'Empresa' Campo
                                    from dual
                                    union
                                    Select 2 Ordem, 'Revenda' Campo
                                    from dual
                                    union
                                    Select 3 Ordem, 'EmpresaEntrega' Campo
                                    from dual
                                    union
                                    Select 4 Ordem, 'RevendaEntrega' Campo
                                    from dual
                                    union
                                    Select 5 Ordem, 'Usuario' Campo
                                    from dual
                                    union
                                    Select 6 Ordem, 'ResponsavelEntrega' Campo
                                    from dual
                                    union
                                    Select 7 Ordem, 'DataHoraPrevista' Campo
                                    from dual
                                    union
                                    Select 8 Ordem, 'Veiculo' Campo
                                    from dual
                                    union
                                    Select 9 Ordem, 'Chassi' Campo
                                    from dual
                                    union
                                    Select 10 Ordem, 'Modelo' Campo
                                    from dual
                                    union
                                    Select 11 Ordem, 'Localizacao' Campo
                                    from dual
                                    union
                                    Select 12 Ordem, 'DescricaoVeiculo' Campo
                                    from dual
                                    union
                                    Select 13 Ordem, 'Cor' Campo
                                    from dual
                                    union
                                    Select 14 Ordem, 'AnoFabrica' Campo
                                    from dual
                                    union
                                    Select 15 Ordem, 'AnoModelo' Campo
                                    from dual
                                    union
                                    Select 16 Ordem, 'NovoUsado' Campo
                                    from dual
                                    union
                                    Select 17 Ordem, 'Combustivel' Campo
                                    from dual
                                    union
                                    Select 18 Ordem, 'Placa' Campo
                                    from dual
                                    union
                                    Select 19 Ordem, 'DescCor' Campo
                                    from dual
                                    union
                                    Select 20 Ordem, 'Proposta' Campo
                                    from dual
                                    union
                                    Select 21 Ordem, 'Contato' Campo
                                    from dual
                                    union
                                    Select 22 Ordem, 'Cliente' Campo
                                    from dual
                                    union
                                    Select 23 Ordem, 'ClienteAbreviado' Campo
                                    from dual
                                    union
                                    Select 24 Ordem, 'DddTelefone' Campo
                                    from dual
                                    union
                                    Select 25 Ordem, 'Telefone' Campo
                                    from dual
                                    union
                                    Select 26 Ordem, 'RAMAL' Campo
                                    from dual
                                    union
                                    Select 27 Ordem, 'DddCelular' Campo
                                    from dual
                                    union
                                    Select 28 Ordem, 'Celular' Campo
                                    from dual
                                    union
                                    Select 29 Ordem, 'DataHoraEntrega' Campo
                                    from dual
                                    union
                                    Select 30 Ordem, 'Situacao' Campo
                                    from dual
                                    union
                                    Select 31 Ordem, 'TipoVenda' Campo
                                    from dual
                                    union
                                    Select 32 Ordem, 'Observacao' Campo
                                    from dual
                                    union
                                    Select 33 Ordem, 'ChecklistEmAberto' Campo
                                    from dual
                                    union
                                    Select 34 Ordem, 'CodVendedor' Campo
                                    from dual
                                    union
                                    Select 35 Ordem, 'Vendedor' Campo
                                    from dual
                                    union
                                    Select 36 Ordem, 'NomeVendedor' Campo
                                    from dual
                                    union
                                    Select 37 Ordem, 'DesBasica' Campo
                                    from dual
                                    union
                                    Select 38 Ordem, 'Confirmada' Campo
                                    from dual
                                    union
                                    Select 39 Ordem, 'DataConfirmacaoEntrega' Campo
                                    from dual
                                    union
                                    Select 40 Ordem, 'DataHoraPrevistaOriginal' Campo
                                    from dual";
            // Oracle requires a table in every SELECT and provides the one-row DUAL for that. On
            // any other engine every 'from dual' is removed, leaving table-less selects such as
            // Select 0 Ordem, 'Sequencia' Campo union Select 1 Ordem, ... The test matches the
            // exact text "ORACLE", so any other value takes the removal path.
            if (Conexao.GetInstance().BancoDeDados != "ORACLE")
                commandText = commandText.Replace("from dual", "");

            //montando a estrutura básica de blz
            SelRegistro sel = new SelRegistro()
            {
                fCampoChave = "Campo",
                fChaveTipoString = true,
                fCampoDescricao = "Ordem",
                Colunas = new string[] { "Ordem", "Campo" }, 
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = commandText,
                fIndice = 0,
                fMultiplaEscolha = true,
                fSelecionados = Selecionados
            };

            //retornando
            sel.execute();
            // execute() runs on the configured object before it is returned. The time-slot and
            // proposal-situation pickers instead fill FTClientDataSet by hand.
            return sel;
        }
    }
}
