/*
 * Supplies the data behind document templates kept in the GER_DOCUMENTO table: the placeholder
 * tokens a template of a given type may use, and the rows that describe stored templates.
 * GetListTipoVariaveis needs no database and returns a token list chosen by a one-letter type
 * code. GetGerDocumento, GetGerDocumentoTipo and VerificaBanco read rows through the shared column
 * list in GetSelectString, while PostGerDocumento, PutGerDocumento and DeleteGerDocumento write
 * rows keyed by company plus document number. SelRegistroDocumentos builds a type-filtered picker
 * over the same table, and the last two methods serve fixed option lists that never touch the
 * table.
 */
using MelveLin.DTO.Enums;
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using System.Collections.Generic;

namespace MelveLin.Geral.Modulos
{
    /// <summary>
    /// Declares no fields of its own, so every method here builds its list or SQL text afresh on
    /// each call and no state carries from one call to the next inside this class. Database work
    /// goes through Conexao.GetInstance() in most methods and through DbContext in
    /// GetGerDocumentoTipo, so the class reaches the database by two different routes.
    /// </summary>
    public class GerDocumentoModulo : BaseModulo
    {
        /// <summary>
        /// Maps a one-letter template type to its catalogue of placeholder tokens, each paired with
        /// a Portuguese description for display. The codes tested are 'M', 'C' or 'E', 'P', 'L',
        /// 'V', 'F', 'N', 'A', 'T' and 'O'. Because one char can equal only one of these, at most
        /// one block fills the list, even though the blocks are separate if statements rather than
        /// an else-if chain. Comparisons are exact and case-sensitive, so 'v' or 'R' fall through
        /// every test and yield an empty list.
        /// </summary>
        public List<TipoVariaveis> GetListTipoVariaveis(char tipo)
        {
            // Created before any test so the method returns a fresh, non-null list on every path;
            // an unmatched code gives an empty list rather than null, and a caller may add to,
            // remove from or sort the result without affecting what later calls receive.
            List<TipoVariaveis> listaTipoVariaveis = new();


            // Tokens in this block put spaces inside the brackets, such as "<NOME CLIENTE>" and
            // "<E-MAIL CASA>", where most other blocks join words with hyphens or underscores.
            // Each block keeps its own spelling, so a template of this type has to use these exact
            // strings even where another type names the same datum differently.
            if (tipo == 'M')
            {
                // "<DATA>" is described here as the current date; the same token text also appears
                // in the 'F' and 'T' blocks with their own descriptions, which causes no clash
                // because only one block runs per call.
                listaTipoVariaveis.Add(new TipoVariaveis("<DATA>", "Data Atual"));
                // Client and vehicle tokens in this block are short single words or two-word
                // phrases with no -CLIENTE or -VEICULO suffix, unlike the suffixed names of the
                // contract, proposal and sale blocks further down.
                listaTipoVariaveis.Add(new TipoVariaveis("<NOME CLIENTE>", "Nome do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<MODELO>", "Modelo do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESC MODELO>", "Descrição do Modelo do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<PLACA>", "Placa do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<SERVICO>", "Serviço"));
                listaTipoVariaveis.Add(new TipoVariaveis("<E-MAIL CASA>", "E-mail da Casa do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<E-MAIL TRABALHO>", "E-mail do Trabalho do Cliente"));
                // "<REVENDA>" is described as the dealer's legal name (Razão Social); this block
                // has no separate trade-name token, whereas the 'T' and 'O' blocks offer both a
                // RAZAO_SOCIAL_REVENDA and a FANTASIA_REVENDA token.
                listaTipoVariaveis.Add(new TipoVariaveis("<REVENDA>", "Razão Social da Revenda"));
                // The client address here is split into street, district, city, state and CEP
                // tokens, written without any -CLIENTE suffix.
                listaTipoVariaveis.Add(new TipoVariaveis("<RUA>", "Endereço do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<BAIRRO>", "Bairro do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CIDADE>", "Cidade do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<ESTADO>", "Estado do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CEP>", "CEP do Cliente"));
                // The four title tokens describe titles, their dates, values and balance in the
                // plural and carry no occurrence number, unlike the numbered slot groups of the
                // 'V' and 'A' blocks; nothing in this list lets a template name one particular
                // title.
                listaTipoVariaveis.Add(new TipoVariaveis("<TITULOS>", "Títulos"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DATA TITULOS>", "Datas dos Títulos"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR TITULOS>", "Valores dos Títulos"));
                listaTipoVariaveis.Add(new TipoVariaveis("<SALDO TITULO>", "Saldo dos Títulos"));
                // The two contact tokens differ only by the verb in the middle, DECIDE versus
                // INFLUENCIA; their descriptions say one names the contact who decides on the
                // client's purchases and the other the contact who influences them.
                listaTipoVariaveis.Add(new TipoVariaveis("<NOME CONTATO QUE DECIDE>", "Nome do Contato que Decide Sobre Compras do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<NOME CONTATO QUE INFLUENCIA>", "Nome do Contato que Influencia Sobre Compras do Cliente"));
            }

            // 'C' and 'E' share this one block, so both codes receive identical lists in identical
            // order; any entry added, removed or reordered here changes the catalogue for both
            // types at once.
            if (tipo == 'C' || tipo == 'E')
            {
                // This run of -REVENDA tokens, with CGC for the tax number, recurs word for word
                // at the top of the 'P' and 'L' blocks; the 'V' block repeats the run but spells
                // the tax-number token "<CNPJ-REVENDA>". The copies are independent strings, so
                // editing one block leaves the others as they were.
                listaTipoVariaveis.Add(new TipoVariaveis("<NOME-REVENDA>", "Nome da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<ENDERECO-REVENDA>", "Endereço da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<BAIRRO-REVENDA>", "Bairro da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CEP-REVENDA>", "CEP da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CIDADE-REVENDA>", "Cidade da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<UF-REVENDA>", "Estado da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CGC-REVENDA>", "CGC da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<IE-REVENDA>", "Inscrição Estadual da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<TELEFONE-REVENDA>", "Telefone da Revenda"));
                // The contract date comes as a plain token and a "complete" one; here the long
                // form is spelled "<DATA-COMPLETA-CONTRATO>", while the 'L' block spells its long
                // contract date "<DATA-CONTRATO-COMPLETA>", so the two types do not share that
                // token text.
                listaTipoVariaveis.Add(new TipoVariaveis("<DATA-CONTRATO>", "Data do Contrato"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DATA-COMPLETA-CONTRATO>", "Data do Contrato Completa"));
                // Client tokens from here to CELULAR-CLIENTE use the -CLIENTE suffix;
                // CGCCPF-CLIENTE and IERG-CLIENTE are described as holding either of two
                // identifiers (CGC or CPF, state registration or R.G.) rather than one token per
                // identifier.
                listaTipoVariaveis.Add(new TipoVariaveis("<NOME-CLIENTE>", "Nome do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<ENDERECO-CLIENTE>", "Endereço do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<BAIRRO-CLIENTE>", "Bairro do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CEP-CLIENTE>", "CEP do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CIDADE-CLIENTE>", "Cidade do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<UF-CLIENTE>", "Estado do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CGCCPF-CLIENTE>", "CGC ou CPF do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<IERG-CLIENTE>", "Inscrição Estadual ou R.G. do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<TELEFONE-CLIENTE>", "Telefone do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CELULAR-CLIENTE>", "Celular do Cliente"));
                // Seller data in this block is limited to name and CPF; the 'P' and 'L' blocks add
                // seller e-mail and telephone tokens further down their lists.
                listaTipoVariaveis.Add(new TipoVariaveis("<NOME-VENDEDOR>", "Nome do Vendedor"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CPF-VENDEDOR>", "CPF do Vendedor"));
                // Sale value comes in two forms, the figure and the figure written out in words
                // ("por Extenso"); the 'P' and 'L' blocks offer the same pair under the longer
                // names VALOR-TOTAL-VENDA and VALOR-TOTAL-VENDA-EXTENSO.
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-VENDA>", "Valor de Venda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-VENDA-EXTENSO>", "Valor de Venda por Extenso"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CONDICAO-PAGAMENTO>", "Condição de Pagamento"));
                // Vehicle tokens follow, from model code to delivery date. "<MODELO>" here is
                // described as the vehicle model, and the same token text appears in the 'M', 'N',
                // 'A' and 'O' blocks with descriptions of their own.
                listaTipoVariaveis.Add(new TipoVariaveis("<CODIGO-MODELO>", "Código do Modelo do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<MODELO>", "Modelo do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<RENAVAM>", "Código do RENAVAM do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<MOTOR>", "Número do Motor do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CODIGO-COR>", "Código da Cor do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-COR>", "Descrição da Cor do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CHASSI>", "Número do Chassi do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<IDENTIFICACAO>", "Identificação do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<ANO-FABRICACAO>", "Ano de Fabricação do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<ANO-MODELO>", "Ano do Modelo do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<MARCA>", "Marca do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<ACABAMENTO>", "Acabamento do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COMBUSTIVEL>", "Combustível"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CATEGORIA>", "Categoria do Veículo"));
                // The import tokens (guide number, import document number and their two dates)
                // together with country of origin and the origin-country chassis form the only
                // import-related group in this method.
                listaTipoVariaveis.Add(new TipoVariaveis("<GUIA-IMPORTACAO>", "Número da Guia de Importação do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DOC-IMPORTACAO>", "Número do Doc. de Importação do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DATA-IMPORTACAO>", "Data de Importação do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DATA-GUIA-IMPORTACAO>", "Data da Guia de Importação do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<PAIS-ORIGEM>", "País de Origem do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CHASSI-PAIS-ORIGEM>", "Chassi do País de Origem do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<OBSERVACAO>", "Observação"));
                // "<PLACA>" sits near the end of the vehicle tokens here rather than next to
                // CHASSI; its position only affects where it shows in the returned list, since
                // entries are not sorted.
                listaTipoVariaveis.Add(new TipoVariaveis("<PLACA>", "Placa do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CILINDRADA>", "Cilindradas do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<PACOTE>", "Pacote"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DES-PACOTE>", "Descrição do Pacote"));
                // Entry-invoice number and date, contract number and sale-invoice number, series
                // and date sit among the vehicle tokens; the sale invoice has three tokens while
                // the exit invoice has only a date token.
                listaTipoVariaveis.Add(new TipoVariaveis("<NOTA-ENTRADA>", "Número da Nota Fiscal de Entrada"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DATA-ENTRADA>", "Data da Nota Fiscal de Entrada"));
                listaTipoVariaveis.Add(new TipoVariaveis("<NUMERO-CONTRATO>", "Número do Contrato"));
                // Like the contract date, the current date is offered as a plain token and a
                // "Completa" token; the 'P' and 'L' blocks repeat this exact pair, while the 'V'
                // block uses "<DTA-ATUAL>" and the 'M' and 'T' blocks use "<DATA>".
                listaTipoVariaveis.Add(new TipoVariaveis("<DATA-ATUAL>", "Data Atual"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DATA-ATUAL-COMPLETA>", "Data Atual Completa"));
                listaTipoVariaveis.Add(new TipoVariaveis("<PROPOSTA>", "Proposta da Venda do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<NOTA-VENDA>", "Número da Nota de Venda do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<SERIE-NOTA-VENDA>", "Série da Nota de Venda do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DATA-NOTA-VENDA>", "Data da Nota de Venda do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DATA-NOTA-SAIDA>", "Data da Nota da Saída do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<KM>", "KM do veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DATA-ENTREGA>", "Data da Entrega do Veículo"));
                // An entry with text in the first slot and null as description marks a group
                // heading rather than a token: it has no brackets and ends with a colon. Heading
                // entries appear in the 'C'/'E', 'V' and 'A' blocks, so anything reading the list
                // and wanting only real tokens must allow for the null description.
                listaTipoVariaveis.Add(new TipoVariaveis("Dados dos veículos usados na troca:", null));
                // Trade-in data repeats in three numbered slots: slot 1 runs from here to
                // NRO-AVALIACAO1, slot 2 starts at PLACA-USADO-TROCA2 and slot 3 at
                // PLACA-USADO-TROCA3, each with the same twelve fields in the same order, and the
                // trailing digit is the only part of a token name that picks the slot.
                listaTipoVariaveis.Add(new TipoVariaveis("<PLACA-USADO-TROCA1>", "Placa do veículo usado na troca Ocorrência 1"));
                listaTipoVariaveis.Add(new TipoVariaveis("<MODELO-USADO-TROCA1>", "Modelo do veículo usado na troca Ocorrência 1"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COR-USADO-TROCA1>", "Cor do veículo usado na troca Ocorrência 1"));
                listaTipoVariaveis.Add(new TipoVariaveis("<ANO-MOD-USADO-TROCA1>", "Ano Modelo do veículo usado na troca Ocorrência 1"));
                listaTipoVariaveis.Add(new TipoVariaveis("<ANO-FAB-USADO-TROCA1>", "Ano Fabricação do veículo usado na troca Ocorrência 1"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COMB-USADO-TROCA1>", "Combustível do veículo usado na troca Ocorrência 1"));
                listaTipoVariaveis.Add(new TipoVariaveis("<AVALIACAO-USADO-TROCA1>", "Valor da Avaliação do veículo usado na troca Ocorrência 1"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CHASSI-USADO-TROCA1>", "Número do chassi do veículo usado na troca Ocorrência 1"));
                listaTipoVariaveis.Add(new TipoVariaveis("<KM-USADO-TROCA1>", "Km do veículo usado na troca Ocorrência 1"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VERSAO-USADO-TROCA1>", "Versão do Veículo Usado na troca Ocorrência 1"));
                listaTipoVariaveis.Add(new TipoVariaveis("<RENAVAM-USADO-TROCA1>", "RENAVAM do Veículo Usado na troca Ocorrência 1"));
                listaTipoVariaveis.Add(new TipoVariaveis("<NRO-AVALIACAO1>", "Número da Avaliação Ocorrência 1"));
                listaTipoVariaveis.Add(new TipoVariaveis("<PLACA-USADO-TROCA2>", "Placa do veículo usado na troca Ocorrência 2"));
                listaTipoVariaveis.Add(new TipoVariaveis("<MODELO-USADO-TROCA2>", "Modelo do veículo usado na troca Ocorrência 2"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COR-USADO-TROCA2>", "Cor do veículo usado na troca Ocorrência 2"));
                listaTipoVariaveis.Add(new TipoVariaveis("<ANO-MOD-USADO-TROCA2>", "Ano Modelo do veículo usado na troca Ocorrência 2"));
                listaTipoVariaveis.Add(new TipoVariaveis("<ANO-FAB-USADO-TROCA2>", "Ano Fabricação do veículo usado na troca Ocorrência 2"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COMB-USADO-TROCA2>", "Combustível do veículo usado na troca Ocorrência 2"));
                listaTipoVariaveis.Add(new TipoVariaveis("<AVALIACAO-USADO-TROCA2>", "Valor da Avaliação do veículo usado na troca Ocorrência 2"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CHASSI-USADO-TROCA2>", "Número do chassi do veículo usado na troca Ocorrência 2"));
                listaTipoVariaveis.Add(new TipoVariaveis("<KM-USADO-TROCA2>", "Km do veículo usado na troca Ocorrência 2"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VERSAO-USADO-TROCA2>", "Versão do Veículo Usado na troca Ocorrência 2"));
                listaTipoVariaveis.Add(new TipoVariaveis("<RENAVAM-USADO-TROCA2>", "RENAVAM do Veículo Usado na troca Ocorrência 2"));
                listaTipoVariaveis.Add(new TipoVariaveis("<NRO-AVALIACAO2>", "Número da Avaliação Ocorrência 2"));
                listaTipoVariaveis.Add(new TipoVariaveis("<PLACA-USADO-TROCA3>", "Placa do veículo usado na troca Ocorrência 3"));
                listaTipoVariaveis.Add(new TipoVariaveis("<MODELO-USADO-TROCA3>", "Modelo do veículo usado na troca Ocorrência 3"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COR-USADO-TROCA3>", "Cor do veículo usado na troca Ocorrência 3"));
                listaTipoVariaveis.Add(new TipoVariaveis("<ANO-MOD-USADO-TROCA3>", "Ano Modelo do veículo usado na troca Ocorrência 3"));
                listaTipoVariaveis.Add(new TipoVariaveis("<ANO-FAB-USADO-TROCA3>", "Ano Fabricação do veículo usado na troca Ocorrência 3"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COMB-USADO-TROCA3>", "Combustível do veículo usado na troca Ocorrência 3"));
                listaTipoVariaveis.Add(new TipoVariaveis("<AVALIACAO-USADO-TROCA3>", "Valor da Avaliação do veículo usado na troca Ocorrência 3"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CHASSI-USADO-TROCA3>", "Número do chassi do veículo usado na troca Ocorrência 3"));
                listaTipoVariaveis.Add(new TipoVariaveis("<KM-USADO-TROCA3>", "Km do veículo usado na troca Ocorrência 3"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VERSAO-USADO-TROCA3>", "Versão do Veículo Usado na troca Ocorrência 3"));
                listaTipoVariaveis.Add(new TipoVariaveis("<RENAVAM-USADO-TROCA3>", "RENAVAM do Veículo Usado na troca Ocorrência 3"));
                listaTipoVariaveis.Add(new TipoVariaveis("<NRO-AVALIACAO3>", "Número da Avaliação Ocorrência 3"));
                // Owner tokens here use hyphens throughout ("<NOME-PROPRIETARIO>"), whereas the
                // 'T' block writes owner data with underscores ("<NOME_PROPRIETARIO>") and the 'A'
                // block mixes both styles.
                listaTipoVariaveis.Add(new TipoVariaveis("<NOME-PROPRIETARIO>", "Nome do Proprietário"));
                listaTipoVariaveis.Add(new TipoVariaveis("<ENDERECO-PROPRIETARIO>", "Endereço do Proprietário"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COMPLEMENTO-PROPRIETARIO>", "Complemento do Endereço do Proprietário"));
                listaTipoVariaveis.Add(new TipoVariaveis("<BAIRRO-PROPRIETARIO>", "Bairro do Proprietário"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CIDADE-PROPRIETARIO>", "Cidade do Proprietário"));
                listaTipoVariaveis.Add(new TipoVariaveis("<ESTADO-PROPRIETARIO>", "Estado do Proprietário"));
                listaTipoVariaveis.Add(new TipoVariaveis("<IERG-PROPRIETARIO>", "Inscrição Estadual ou R.G. do Proprietário"));
                listaTipoVariaveis.Add(new TipoVariaveis("<TELEFONE-PROPRIETARIO>", "Telefone do Proprietário"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CELULAR-PROPRIETARIO>", "Celular do Proprietário"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CEP-PROPRIETARIO>", "CEP do Proprietário"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CPF-PROPRIETARIO>", "CPF do Proprietário"));
                // These two e-mail tokens close the block and are spelled as in the 'P', 'L' and
                // 'V' blocks; the 'M' block names client e-mails "<E-MAIL CASA>" and "<E-MAIL
                // TRABALHO>", the 'F' block "<EMAIL-CASA>" and "<EMAIL-TRABALHO>", and the 'O'
                // block uses underscores.
                listaTipoVariaveis.Add(new TipoVariaveis("<EMAIL-CASA-CLIENTE>", "E-mail residencial do cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<EMAIL-TRABALHO-CLIENTE>", "E-mail profissional do cliente"));
            }


            // Proposal type: the block opens with the proposal number, repeats the dealer and
            // client runs of the 'C'/'E' block, and adds plain and complete date pairs for the
            // current date, the proposal date and the validity date.
            if (tipo == 'P')
            {
                listaTipoVariaveis.Add(new TipoVariaveis("<NUMERO-PROPOSTA>", "Número da Proposta"));
                listaTipoVariaveis.Add(new TipoVariaveis("<NOME-REVENDA>", "Nome da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<ENDERECO-REVENDA>", "Endereço da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<BAIRRO-REVENDA>", "Bairro da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CEP-REVENDA>", "CEP da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CIDADE-REVENDA>", "Cidade da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<UF-REVENDA>", "Estado da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CGC-REVENDA>", "CGC da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<IE-REVENDA>", "Inscrição Estadual da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<TELEFONE-REVENDA>", "Telefone da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DATA-ATUAL>", "Data Atual"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DATA-ATUAL-COMPLETA>", "Data Atual Completa"));
                // Three plain/complete date pairs sit together here, current date above and then
                // proposal date and validity date; each long form ends in -COMPLETA, matching the
                // current-date pair.
                listaTipoVariaveis.Add(new TipoVariaveis("<DATA-PROPOSTA>", "Data da Proposta"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DATA-PROPOSTA-COMPLETA>", "Data da Proposta Completa"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DATA-VALIDADE>", "Data de Validade da proposta"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DATA-VALIDADE-COMPLETA>", "Data de Validade Completa da Proposta"));
                // The client run from NOME-CLIENTE to CELULAR-CLIENTE is the same sequence of
                // tokens as in the 'C'/'E' and 'L' blocks, with CGCCPF-CLIENTE and IERG-CLIENTE as
                // the combined identifier tokens.
                listaTipoVariaveis.Add(new TipoVariaveis("<NOME-CLIENTE>", "Nome do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<ENDERECO-CLIENTE>", "Endereço do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<BAIRRO-CLIENTE>", "Bairro do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CEP-CLIENTE>", "CEP do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CIDADE-CLIENTE>", "Cidade do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<UF-CLIENTE>", "Estado do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CGCCPF-CLIENTE>", "CGC ou CPF do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<IERG-CLIENTE>", "Inscrição Estadual ou R.G. do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<TELEFONE-CLIENTE>", "Telefone do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CELULAR-CLIENTE>", "Celular do Cliente"));
                // Seller name and CPF appear here; seller e-mail and phone come later, after the
                // vehicle and period tokens, so seller data is not contiguous in the returned
                // order.
                listaTipoVariaveis.Add(new TipoVariaveis("<NOME-VENDEDOR>", "Nome do Vendedor"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CPF-VENDEDOR>", "CPF do Vendedor"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-TOTAL-VENDA>", "Valor Total da Venda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-TOTAL-VENDA-EXTENSO>", "Valor Total da Venda por Extenso"));
                // Per its description, DESCRICAO-MODELO renders the model description according to
                // the module's parameters; this method only lists the token and reads no
                // parameters itself.
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-MODELO>", "Descrição do modelo do veículo conforme parâmetros do módulo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<LOCAL-OPERACAO>", "Local de operação do veículo"));
                // The period token is described as the quantity of the proposal type; the 'L'
                // block lists the matching token as "<PERIODO-CONTRATO>".
                listaTipoVariaveis.Add(new TipoVariaveis("<PERIODO-PROPOSTA>", "Período da proposta (Quantidade do Tipo da Proposta)"));
                listaTipoVariaveis.Add(new TipoVariaveis("<EMAIL-VENDEDOR>", "E-mail do vendedor responsável pela negociação"));
                listaTipoVariaveis.Add(new TipoVariaveis("<EMAIL-CASA-CLIENTE>", "E-mail residencial do cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<EMAIL-TRABALHO-CLIENTE>", "E-mail profissional do cliente"));
                // Per the description, the seller telephone token gives area code (DDD) and number
                // together, whereas the 'F' and 'O' blocks give client and business phones as
                // separate DDD and number tokens.
                listaTipoVariaveis.Add(new TipoVariaveis("<TELEFONE-VENDEDOR>", "DDD + Telefone do vendedor responsável pela negociação"));
                // Payment condition is split into a code token and a description token here and in
                // the 'L' block; the 'C'/'E' block has only "<CONDICAO-PAGAMENTO>", described
                // there simply as the payment condition.
                listaTipoVariaveis.Add(new TipoVariaveis("<CONDICAO-PAGAMENTO>", "Código da condição de pagamento"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DES-CONDICAO-PAGAMENTO>", "Descrição da condição de pagamento"));
            }

            // Contract type: the list follows the 'P' block closely, with the contract number in
            // place of the proposal number, contract dates in place of proposal and validity
            // dates, PERIODO-CONTRATO for the period, and an added pair for the contract end date.
            if (tipo == 'L')
            {
                listaTipoVariaveis.Add(new TipoVariaveis("<NUMERO-CONTRATO>", "Número do Contrato"));
                listaTipoVariaveis.Add(new TipoVariaveis("<NOME-REVENDA>", "Nome da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<ENDERECO-REVENDA>", "Endereço da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<BAIRRO-REVENDA>", "Bairro da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CEP-REVENDA>", "CEP da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CIDADE-REVENDA>", "Cidade da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<UF-REVENDA>", "Estado da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CGC-REVENDA>", "CGC da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<IE-REVENDA>", "Inscrição Estadual da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<TELEFONE-REVENDA>", "Telefone da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DATA-ATUAL>", "Data Atual"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DATA-ATUAL-COMPLETA>", "Data Atual Completa"));
                // The contract date pair uses the -COMPLETA suffix at the end,
                // "<DATA-CONTRATO-COMPLETA>", consistent with the current-date pair just above it
                // in this block.
                listaTipoVariaveis.Add(new TipoVariaveis("<DATA-CONTRATO>", "Data do Contrato"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DATA-CONTRATO-COMPLETA>", "Data do Contrato Completa"));
                listaTipoVariaveis.Add(new TipoVariaveis("<NOME-CLIENTE>", "Nome do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<ENDERECO-CLIENTE>", "Endereço do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<BAIRRO-CLIENTE>", "Bairro do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CEP-CLIENTE>", "CEP do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CIDADE-CLIENTE>", "Cidade do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<UF-CLIENTE>", "Estado do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CGCCPF-CLIENTE>", "CGC ou CPF do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<IERG-CLIENTE>", "Inscrição Estadual ou R.G. do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<TELEFONE-CLIENTE>", "Telefone do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CELULAR-CLIENTE>", "Celular do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<NOME-VENDEDOR>", "Nome do Vendedor"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CPF-VENDEDOR>", "CPF do Vendedor"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-TOTAL-VENDA>", "Valor Total da Venda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-TOTAL-VENDA-EXTENSO>", "Valor Total da Venda por Extenso"));
                // Model description and place of operation carry the same tokens and descriptions
                // as in the 'P' block, so templates for proposals and contracts can share these
                // two lines of text.
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-MODELO>", "Descrição do modelo do veículo conforme parâmetros do módulo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<LOCAL-OPERACAO>", "Local de operação do veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<PERIODO-CONTRATO>", "Período do Contrato (Quantidade do Tipo do Contrato)"));
                listaTipoVariaveis.Add(new TipoVariaveis("<EMAIL-VENDEDOR>", "E-mail do vendedor responsável pela negociação"));
                listaTipoVariaveis.Add(new TipoVariaveis("<EMAIL-CASA-CLIENTE>", "E-mail residencial do cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<EMAIL-TRABALHO-CLIENTE>", "E-mail profissional do cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<TELEFONE-VENDEDOR>", "DDD + Telefone do vendedor responsável pela negociação"));
                // The end-of-contract date has both a plain token and a -COMPLETA token, following
                // the pattern of the other date pairs of this block.
                listaTipoVariaveis.Add(new TipoVariaveis("<DATA-TERMINO-CONTRATO>", "Data do término do Contrato"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DATA-TERMINO-CONTRATO-COMPLETA>", "Data do término do Contrato Completa"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CONDICAO-PAGAMENTO>", "Código da condição de pagamento"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DES-CONDICAO-PAGAMENTO>", "Descrição da condição de pagamento"));
            }

            // Sale-proposal type and by far the longest block. It is laid out as heading entries
            // (null description) followed by their tokens, and its repeating groups use numbered
            // slots: 6 courtesies, 6 internal sales, 30 optionals, 6 accessories, 3 trade-ins and
            // 12 payments. List order is what a reader of the list sees, so headings must stay
            // immediately before their groups.
            if (tipo == 'V')
            {
                // Headings in this block end with a colon and carry null as description; "Dados do
                // Cliente :" has a space before its colon, and the 'A' block repeats that heading
                // text exactly.
                listaTipoVariaveis.Add(new TipoVariaveis("Dados da Revenda:", null));
                listaTipoVariaveis.Add(new TipoVariaveis("<NOME-REVENDA>", "Nome da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<ENDERECO-REVENDA>", "Endereço da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<BAIRRO-REVENDA>", "Bairro da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CEP-REVENDA>", "CEP da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CIDADE-REVENDA>", "Cidade da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<UF-REVENDA>", "Estado da Revenda"));
                // The dealer tax token here is "<CNPJ-REVENDA>", where the 'C'/'E', 'P' and 'L'
                // blocks use "<CGC-REVENDA>" for their dealer run.
                listaTipoVariaveis.Add(new TipoVariaveis("<CNPJ-REVENDA>", "CNPJ da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<IE-REVENDA>", "Inscrição Estadual da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<TELEFONE-REVENDA>", "Telefone da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("Dados da Proposta:", null));
                // The explanation of TITULO-PROPOSTA runs across this entry and the next two,
                // whose token slot is null and whose description carries the rest of the sentence:
                // an unapproved proposal prints a simulation title, an approved one the plain
                // proposal title. Reordering or filtering these three entries separately splits
                // the sentence.
                listaTipoVariaveis.Add(new TipoVariaveis("<TITULO-PROPOSTA>", "Quando a proposta ainda não estiver aprovada será impressa a expressão"));
                // Entries with a null token and a non-null description occur only in these two
                // lines of the method; they are continuation text, not placeholders, and the
                // escaped quotes are part of the displayed wording.
                listaTipoVariaveis.Add(new TipoVariaveis(null, "\"SIMULAÇÃO DE PROPOSTA DE COMPRA DE VEÍCULO Nº:\".Se a proposta estiver aprovada"));
                listaTipoVariaveis.Add(new TipoVariaveis(null, "será 'PROPOSTA DE COMPRA DE VEÍCULO Nº: \""));
                listaTipoVariaveis.Add(new TipoVariaveis("<NUMERO-PROPOSTA>", "Número da Proposta"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DATA-PROPOSTA>", "Data de abertura da Proposta"));
                // Per its description, the situation token shows the state of the proposal at the
                // moment of printing rather than a stored snapshot.
                listaTipoVariaveis.Add(new TipoVariaveis("<SITUACAO-PROPOSTA>", "Situação da proposta no momento da impressão."));
                listaTipoVariaveis.Add(new TipoVariaveis("<OBS-PROPOSTA>", "Observação da Proposta"));
                listaTipoVariaveis.Add(new TipoVariaveis("Dados do Cliente :", null));
                // Client tokens in this block add a complement token, an internal client code,
                // birth date, profession and spouse data to the usual address and phone run.
                listaTipoVariaveis.Add(new TipoVariaveis("<NOME-CLIENTE>", "Nome do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<ENDERECO-CLIENTE>", "Endereço do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<BAIRRO-CLIENTE>", "Bairro do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COMPLEMENTO-CLIENTE>", "Complemento do Endereço do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CEP-CLIENTE>", "CEP do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CIDADE-CLIENTE>", "Cidade do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<UF-CLIENTE>", "Estado do Cliente"));
                // This block spells the client tax token "<CNPJCPF-CLIENTE>", while the 'C'/'E',
                // 'P' and 'L' blocks use "<CGCCPF-CLIENTE>" for the same described datum.
                listaTipoVariaveis.Add(new TipoVariaveis("<CNPJCPF-CLIENTE>", "CNPJ ou CPF do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<IERG-CLIENTE>", "Inscrição Estadual ou R.G. do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<TELEFONE-CLIENTE>", "Telefone do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CELULAR-CLIENTE>", "Celular do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CODIGO-CLIENTE>", "Código interno do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<EMAIL-CASA-CLIENTE>", "E-mail residencial do cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<EMAIL-TRABALHO-CLIENTE>", "E-mail profissional do cliente"));
                // The birth-date token doubles as a foundation date, its description says, so one
                // token covers both a person and a company client.
                listaTipoVariaveis.Add(new TipoVariaveis("<DTA-NASCIMENTO-CLIENTE>", "Data de nascimento do Cliente ou Data de Fundação da Empresa"));
                listaTipoVariaveis.Add(new TipoVariaveis("<PROFISSAO-CLIENTE>", "Profissão do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CONJUGE-CLIENTE>", "Nome do Cônjuge do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DTA-NASCIMENTO-CONJUGE-CLIENTE>", "Data de nascimento do Cônjuge do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("Dados do Veículo:", null));
                // "<CODIGO_VEICULO>" is written with an underscore, unlike the hyphenated vehicle
                // tokens that follow it; templates of this type have to match that spelling
                // exactly.
                listaTipoVariaveis.Add(new TipoVariaveis("<CODIGO_VEICULO>", "Código do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<ANO-FAB-VEICULO>", "Ano Fabricação do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<ANO-MOD-VEICULO>", "Ano Modelo do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COD-MODELO-VEICULO>", "Código do Modelo do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<MODELO-VEICULO>", "Descrição do Modelo do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<EDICAO-MODELO>", "Edição do Modelo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CATEGORIA-VEICULO>", "Descrição da Categoria do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<PACOTE-CATALOGO-VEICULO>", "Descrição do Pacote ou Catálogo do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CHASSI-VEICULO>", "Número do Chassi do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<NUMERO-MOTOR-VEICULO>", "Número do motor do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<MARCA-VEICULO>", "Descrição da Marca do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<PLACA-VEICULO>", "Número da Placa do Veículo"));
                // Situation and status are separate tokens: situation is described as the
                // vehicle's current state in stock, status as one of the negotiation values listed
                // in the status description.
                listaTipoVariaveis.Add(new TipoVariaveis("<SITUACAO-VEICULO>", "Descrição da situação atual do Veículo no estoque"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CILINDRADA-VEICULO>", "Cilindrada do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<RENAVAM-VEICULO>", "Código RENAVAM do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<PORTAS-VEICULO>", "Número de portas do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<NOVO-USADO-VEICULO>", "Indica se veículo é Novo ou Usado"));
                // The status description enumerates the values it can show: negotiated, reserved,
                // both negotiated and reserved, or available, as written in the string.
                listaTipoVariaveis.Add(new TipoVariaveis("<STATUS-VEICULO>", "Negociado ou Reservado ou Negociado/Reservado ou Disponível"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COR-VEICULO>", "Descrição da cor do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COMBUSTIVEL-VEICULO>", "Descrição do combustível do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<NOTA-ENTRADA-VEICULO>", "Número da nota fiscal de entrada do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<SERIE-NOTA-ENTRADA-VEICULO>", "Série da nota fiscal de entrada do Veículo"));
                // Factory data for the vehicle covers invoice number, series and date plus the
                // factory order number, each suffixed -VEICULO like the rest of this group.
                listaTipoVariaveis.Add(new TipoVariaveis("<NOTA-FAT-FABRICA-VEICULO>", "Número da nota de Fatura da Fábrica do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<SERIE-NOTA-FABRICA-VEICULO>", "Série da nota de Fatura da Fábrica do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DTA-NOTA-FABRICA-VEICULO>", "Data da nota de Fatura da Fábrica do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<NRO-PEDIDO-FABRICA-VEICULO>", "Número do pedido de Fábrica do Veículo"));
                // Public price and sale price are the two reference prices of the vehicle; the
                // discount tokens just below are described in terms of the public price.
                listaTipoVariaveis.Add(new TipoVariaveis("<VAL-PRECO-PUBLICO-VEICULO>", "Valor do Preço Público do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VAL-PRECO-VENDA-VEICULO>", "Valor do Preço de Venda do Veículo"));
                // The two discount tokens are defined in their descriptions against
                // VAL-TOTAL-NEGOCIACAO and VAL-PRECO-PUBLICO-VEICULO, named there without
                // brackets; for a public price of 100000 and a negotiation total of 95000, the
                // value difference is 5000. No arithmetic happens in this method, which only lists
                // names and texts.
                listaTipoVariaveis.Add(new TipoVariaveis("<VAL-DESCONTO-VEICULO>", "Valor de diferença entre o VAL-TOTAL-NEGOCIACAO e VAL-PRECO-PUBLICO-VEICULO"));
                listaTipoVariaveis.Add(new TipoVariaveis("<PER-DESCONTO-VEICULO>", "Percentual de diferença entre o VAL-TOTAL-NEGOCIACAO e VAL-PRECO-PUBLICO-VEICULO"));
                listaTipoVariaveis.Add(new TipoVariaveis("Dados do Vendedor:", null));
                listaTipoVariaveis.Add(new TipoVariaveis("<NOME-VENDEDOR>", "Nome do Vendedor"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CPF-VENDEDOR>", "CPF do Vendedor"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CODIGO-VENDEDOR>", "Código do Vendedor"));
                listaTipoVariaveis.Add(new TipoVariaveis("Dados da Negociação:", null));
                // Negotiation values follow: vehicle, optionals, freight, insurance, tax
                // substitution, accessories and bonus, then discount, IPI and the negotiation
                // total, ending with the income-tax discount and PCC retention.
                listaTipoVariaveis.Add(new TipoVariaveis("<VAL-VEICULO-NEGOCIACAO>", "Valor do Veículo na Negociação"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VAL-OPCIONAIS-NEGOCIACAO>", "Valor total dos Opcionais na Negociação"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VAL-FRETE-NEGOCIACAO>", "Valor do Frete na Negociação"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VAL-SEGURO-NEGOCIACAO>", "Valor do Seguro na Negociação"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VAL-SUBST-TRIB-NEGOCIACAO>", "Valor da Subst. Tributária na Negociação"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VAL-ACESSORIOS-NEGOCIACAO>", "Valor total dos Acessórios na Negociação"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VAL-BONUS-NEGOCIACAO>", "Valor do Bônus na Negociação"));
                listaTipoVariaveis.Add(new TipoVariaveis("<PER-DESCONTO-NEGOCIACAO>", "Valor do Desconto na Negociação"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VAL-DESCONTO-NEGOCIACAO>", "Percentual do Desconto na Negociação"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VAL-IPI-NEGOCIACAO>", "Valor do IPI na Negociação"));
                // VAL-TOTAL-NEGOCIACAO is the token the two vehicle discount descriptions above
                // refer to by name.
                listaTipoVariaveis.Add(new TipoVariaveis("<VAL-TOTAL-NEGOCIACAO>", "Valor total da Negociação"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VAL-DESC-IR>", "Valor do Desconto do Imposto de Renda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VAL-PCC>", "Valor da Retenção do PCC - PIS ST / COFINS ST / CSLL"));
                listaTipoVariaveis.Add(new TipoVariaveis("Dados do Financiamento:", null));
                listaTipoVariaveis.Add(new TipoVariaveis("<VAL-FINANCIAMENTO>", "Valor do Financiamento"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VAL-ENTRADA-FINANCIAMENTO>", "Valor de Entrada no Financiamento"));
                // Financing term and instalment value are single tokens here, with no slot number,
                // unlike the twelve numbered payment slots further down.
                listaTipoVariaveis.Add(new TipoVariaveis("<PRAZO-FINANCIAMENTO>", "Prazo do Financiamento"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VAL-PARCELAS-FINANCIAMENTO>", "Valor das parcelas do Financiamento"));
                // The alienation token is described as a yes-or-no value stating whether the
                // vehicle is alienated.
                listaTipoVariaveis.Add(new TipoVariaveis("<ALIENACAO-FINANCIAMENTO>", "Veículo Alienado Sim ou Não"));
                // Courtesies use slots 1 to 6, each a triplet of code, description and value in
                // that order; the internal-sales and optionals groups below use the same triplet
                // shape with their own prefixes and slot counts.
                listaTipoVariaveis.Add(new TipoVariaveis("Dados das Cortesias:", null));
                listaTipoVariaveis.Add(new TipoVariaveis("<COD-CORTESIA1>", "Código da Cortesia Ocorrência 1"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-CORTESIA1>", "Descrição da Cortesia Ocorrência 1"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-CORTESIA1>", "Valor da Cortesia Ocorrência 1"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COD-CORTESIA2>", "Código da Cortesia Ocorrência 2"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-CORTESIA2>", "Descrição da Cortesia Ocorrência 2"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-CORTESIA2>", "Valor da Cortesia Ocorrência 2"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COD-CORTESIA3>", "Código da Cortesia Ocorrência 3"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-CORTESIA3>", "Descrição da Cortesia Ocorrência 3"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-CORTESIA3>", "Valor da Cortesia Ocorrência 3"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COD-CORTESIA4>", "Código da Cortesia Ocorrência 4"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-CORTESIA4>", "Descrição da Cortesia Ocorrência 4"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-CORTESIA4>", "Valor da Cortesia Ocorrência 4"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COD-CORTESIA5>", "Código da Cortesia Ocorrência 5"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-CORTESIA5>", "Descrição da Cortesia Ocorrência 5"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-CORTESIA5>", "Valor da Cortesia Ocorrência 5"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COD-CORTESIA6>", "Código da Cortesia Ocorrência 6"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-CORTESIA6>", "Descrição da Cortesia Ocorrência 6"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-CORTESIA6>", "Valor da Cortesia Ocorrência 6"));
                // Internal sales repeat the courtesy layout with six COD/DESCRICAO/VALOR triplets,
                // the suffix digit again choosing the slot.
                listaTipoVariaveis.Add(new TipoVariaveis("Dados das Vendas Internas:", null));
                listaTipoVariaveis.Add(new TipoVariaveis("<COD-INTERNA1>", "Código da Venda Interna Ocorrência 1"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-INTERNA1>", "Descrição da Venda Interna Ocorrência 1"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-INTERNA1>", "Valor da Venda Interna Ocorrência 1"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COD-INTERNA2>", "Código da Venda Interna Ocorrência 2"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-INTERNA2>", "Descrição da Venda Interna Ocorrência 2"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-INTERNA2>", "Valor da Venda Interna Ocorrência 2"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COD-INTERNA3>", "Código da Venda Interna Ocorrência 3"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-INTERNA3>", "Descrição da Venda Interna Ocorrência 3"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-INTERNA3>", "Valor da Venda Interna Ocorrência 3"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COD-INTERNA4>", "Código da Venda Interna Ocorrência 4"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-INTERNA4>", "Descrição da Venda Interna Ocorrência 4"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-INTERNA4>", "Valor da Venda Interna Ocorrência 4"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COD-INTERNA5>", "Código da Venda Interna Ocorrência 5"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-INTERNA5>", "Descrição da Venda Interna Ocorrência 5"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-INTERNA5>", "Valor da Venda Interna Ocorrência 5"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COD-INTERNA6>", "Código da Venda Interna Ocorrência 6"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-INTERNA6>", "Descrição da Venda Interna Ocorrência 6"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-INTERNA6>", "Valor da Venda Interna Ocorrência 6"));
                // Optionals run from slot 1 to slot 30 with the same triplet shape, the largest
                // numbered group in this block; the 'A' block also has thirty optionals but with a
                // single token per slot.
                listaTipoVariaveis.Add(new TipoVariaveis("Dados dos Opcionais:", null));
                listaTipoVariaveis.Add(new TipoVariaveis("<COD-OPCIONAL1>", "Código do Opcional Ocorrência 1"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-OPCIONAL1>", "Descrição do Opcional Ocorrência 1"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-OPCIONAL1>", "Valor do Opcional Ocorrência 1"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COD-OPCIONAL2>", "Código do Opcional Ocorrência 2"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-OPCIONAL2>", "Descrição do Opcional Ocorrência 2"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-OPCIONAL2>", "Valor do Opcional Ocorrência 2"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COD-OPCIONAL3>", "Código do Opcional Ocorrência 3"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-OPCIONAL3>", "Descrição do Opcional Ocorrência 3"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-OPCIONAL3>", "Valor do Opcional Ocorrência 3"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COD-OPCIONAL4>", "Código do Opcional Ocorrência 4"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-OPCIONAL4>", "Descrição do Opcional Ocorrência 4"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-OPCIONAL4>", "Valor do Opcional Ocorrência 4"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COD-OPCIONAL5>", "Código do Opcional Ocorrência 5"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-OPCIONAL5>", "Descrição do Opcional Ocorrência 5"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-OPCIONAL5>", "Valor do Opcional Ocorrência 5"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COD-OPCIONAL6>", "Código do Opcional Ocorrência 6"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-OPCIONAL6>", "Descrição do Opcional Ocorrência 6"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-OPCIONAL6>", "Valor do Opcional Ocorrência 6"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COD-OPCIONAL7>", "Código do Opcional Ocorrência 7"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-OPCIONAL7>", "Descrição do Opcional Ocorrência 7"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-OPCIONAL7>", "Valor do Opcional Ocorrência 7"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COD-OPCIONAL8>", "Código do Opcional Ocorrência 8"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-OPCIONAL8>", "Descrição do Opcional Ocorrência 8"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-OPCIONAL8>", "Valor do Opcional Ocorrência 8"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COD-OPCIONAL9>", "Código do Opcional Ocorrência 9"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-OPCIONAL9>", "Descrição do Opcional Ocorrência 9"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-OPCIONAL9>", "Valor do Opcional Ocorrência 9"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COD-OPCIONAL10>", "Código do Opcional Ocorrência 10"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-OPCIONAL10>", "Descrição do Opcional Ocorrência 10"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-OPCIONAL10>", "Valor do Opcional Ocorrência 10"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COD-OPCIONAL11>", "Código do Opcional Ocorrência 11"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-OPCIONAL11>", "Descrição do Opcional Ocorrência 11"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-OPCIONAL11>", "Valor do Opcional Ocorrência 11"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COD-OPCIONAL12>", "Código do Opcional Ocorrência 12"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-OPCIONAL12>", "Descrição do Opcional Ocorrência 12"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-OPCIONAL12>", "Valor do Opcional Ocorrência 12"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COD-OPCIONAL13>", "Código do Opcional Ocorrência 13"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-OPCIONAL13>", "Descrição do Opcional Ocorrência 13"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-OPCIONAL13>", "Valor do Opcional Ocorrência 13"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COD-OPCIONAL14>", "Código do Opcional Ocorrência 14"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-OPCIONAL14>", "Descrição do Opcional Ocorrência 14"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-OPCIONAL14>", "Valor do Opcional Ocorrência 14"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COD-OPCIONAL15>", "Código do Opcional Ocorrência 15"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-OPCIONAL15>", "Descrição do Opcional Ocorrência 15"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-OPCIONAL15>", "Valor do Opcional Ocorrência 15"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COD-OPCIONAL16>", "Código do Opcional Ocorrência 16"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-OPCIONAL16>", "Descrição do Opcional Ocorrência 16"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-OPCIONAL16>", "Valor do Opcional Ocorrência 16"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COD-OPCIONAL17>", "Código do Opcional Ocorrência 17"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-OPCIONAL17>", "Descrição do Opcional Ocorrência 17"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-OPCIONAL17>", "Valor do Opcional Ocorrência 17"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COD-OPCIONAL18>", "Código do Opcional Ocorrência 18"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-OPCIONAL18>", "Descrição do Opcional Ocorrência 18"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-OPCIONAL18>", "Valor do Opcional Ocorrência 18"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COD-OPCIONAL19>", "Código do Opcional Ocorrência 19"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-OPCIONAL19>", "Descrição do Opcional Ocorrência 19"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-OPCIONAL19>", "Valor do Opcional Ocorrência 19"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COD-OPCIONAL20>", "Código do Opcional Ocorrência 20"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-OPCIONAL20>", "Descrição do Opcional Ocorrência 20"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-OPCIONAL20>", "Valor do Opcional Ocorrência 20"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COD-OPCIONAL21>", "Código do Opcional Ocorrência 21"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-OPCIONAL21>", "Descrição do Opcional Ocorrência 21"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-OPCIONAL21>", "Valor do Opcional Ocorrência 21"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COD-OPCIONAL22>", "Código do Opcional Ocorrência 22"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-OPCIONAL22>", "Descrição do Opcional Ocorrência 22"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-OPCIONAL22>", "Valor do Opcional Ocorrência 22"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COD-OPCIONAL23>", "Código do Opcional Ocorrência 23"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-OPCIONAL23>", "Descrição do Opcional Ocorrência 23"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-OPCIONAL23>", "Valor do Opcional Ocorrência 23"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COD-OPCIONAL24>", "Código do Opcional Ocorrência 24"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-OPCIONAL24>", "Descrição do Opcional Ocorrência 24"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-OPCIONAL24>", "Valor do Opcional Ocorrência 24"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COD-OPCIONAL25>", "Código do Opcional Ocorrência 25"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-OPCIONAL25>", "Descrição do Opcional Ocorrência 25"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-OPCIONAL25>", "Valor do Opcional Ocorrência 25"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COD-OPCIONAL26>", "Código do Opcional Ocorrência 26"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-OPCIONAL26>", "Descrição do Opcional Ocorrência 26"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-OPCIONAL26>", "Valor do Opcional Ocorrência 26"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COD-OPCIONAL27>", "Código do Opcional Ocorrência 27"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-OPCIONAL27>", "Descrição do Opcional Ocorrência 27"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-OPCIONAL27>", "Valor do Opcional Ocorrência 27"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COD-OPCIONAL28>", "Código do Opcional Ocorrência 28"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-OPCIONAL28>", "Descrição do Opcional Ocorrência 28"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-OPCIONAL28>", "Valor do Opcional Ocorrência 28"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COD-OPCIONAL29>", "Código do Opcional Ocorrência 29"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-OPCIONAL29>", "Descrição do Opcional Ocorrência 29"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-OPCIONAL29>", "Valor do Opcional Ocorrência 29"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COD-OPCIONAL30>", "Código do Opcional Ocorrência 30"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-OPCIONAL30>", "Descrição do Opcional Ocorrência 30"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-OPCIONAL30>", "Valor do Opcional Ocorrência 30"));
                // Accessories carry four fields per slot instead of three, adding
                // SOMAR-ACESSORIOn, described as summing the accessory value, between description
                // and value; there are six slots.
                listaTipoVariaveis.Add(new TipoVariaveis("Dados dos Acessórios:", null));
                listaTipoVariaveis.Add(new TipoVariaveis("<COD-ACESSORIO1>", "Código do Acessório Ocorrência 1"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-ACESSORIO1>", "Descrição do Acessório Ocorrência 1"));
                listaTipoVariaveis.Add(new TipoVariaveis("<SOMAR-ACESSORIO1>", "Soma Valor do Acessório Ocorrência 1"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-ACESSORIO1>", "Valor do Acessório Ocorrência 1"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COD-ACESSORIO2>", "Código do Acessório Ocorrência 2"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-ACESSORIO2>", "Descrição do Acessório Ocorrência 2"));
                listaTipoVariaveis.Add(new TipoVariaveis("<SOMAR-ACESSORIO2>", "Soma Valor do Acessório Ocorrência 2"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-ACESSORIO2>", "Valor do Acessório Ocorrência 2"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COD-ACESSORIO3>", "Código do Acessório Ocorrência 3"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-ACESSORIO3>", "Descrição do Acessório Ocorrência 3"));
                listaTipoVariaveis.Add(new TipoVariaveis("<SOMAR-ACESSORIO3>", "Soma Valor do Acessório Ocorrência 3"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-ACESSORIO3>", "Valor do Acessório Ocorrência 3"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COD-ACESSORIO4>", "Código do Acessório Ocorrência 4"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-ACESSORIO4>", "Descrição do Acessório Ocorrência 4"));
                listaTipoVariaveis.Add(new TipoVariaveis("<SOMAR-ACESSORIO4>", "Soma Valor do Acessório Ocorrência 4"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-ACESSORIO4>", "Valor do Acessório Ocorrência 4"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COD-ACESSORIO5>", "Código do Acessório Ocorrência 5"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-ACESSORIO5>", "Descrição do Acessório Ocorrência 5"));
                listaTipoVariaveis.Add(new TipoVariaveis("<SOMAR-ACESSORIO5>", "Soma Valor do Acessório Ocorrência 5"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-ACESSORIO5>", "Valor do Acessório Ocorrência 5"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COD-ACESSORIO6>", "Código do Acessório Ocorrência 6"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-ACESSORIO6>", "Descrição do Acessório Ocorrência 6"));
                listaTipoVariaveis.Add(new TipoVariaveis("<SOMAR-ACESSORIO6>", "Soma Valor do Acessório Ocorrência 6"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-ACESSORIO6>", "Valor do Acessório Ocorrência 6"));
                // Trade-in slots 1 to 3 follow under the same heading text as in the 'C'/'E'
                // block, with hyphenated USADO-TROCA tokens numbered by slot and an NRO-AVALIACAO
                // token closing each slot.
                listaTipoVariaveis.Add(new TipoVariaveis("Dados dos veículos usados na troca:", null));
                listaTipoVariaveis.Add(new TipoVariaveis("<PLACA-USADO-TROCA1>", "Placa do veículo usado na troca Ocorrência 1"));
                listaTipoVariaveis.Add(new TipoVariaveis("<MODELO-USADO-TROCA1>", "Modelo do veículo usado na troca Ocorrência 1"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COR-USADO-TROCA1>", "Cor do veículo usado na troca Ocorrência 1"));
                listaTipoVariaveis.Add(new TipoVariaveis("<ANO-MOD-USADO-TROCA1>", "Ano Modelo do veículo usado na troca Ocorrência 1"));
                listaTipoVariaveis.Add(new TipoVariaveis("<ANO-FAB-USADO-TROCA1>", "Ano Fabricação do veículo usado na troca Ocorrência 1"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COMB-USADO-TROCA1>", "Combustível do veículo usado na troca Ocorrência 1"));
                listaTipoVariaveis.Add(new TipoVariaveis("<AVALIACAO-USADO-TROCA1>", "Valor da Avaliação do veículo usado na troca Ocorrência 1"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CHASSI-USADO-TROCA1>", "Número do chassi do veículo usado na troca Ocorrência 1"));
                listaTipoVariaveis.Add(new TipoVariaveis("<KM-USADO-TROCA1>", "Km do veículo usado na troca Ocorrência 1"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VERSAO-USADO-TROCA1>", "Versão do Veículo Usado na troca Ocorrência 1"));
                listaTipoVariaveis.Add(new TipoVariaveis("<NRO-AVALIACAO1>", "Número da Avaliação Ocorrência 1"));
                listaTipoVariaveis.Add(new TipoVariaveis("<PLACA-USADO-TROCA2>", "Placa do veículo usado na troca Ocorrência 2"));
                listaTipoVariaveis.Add(new TipoVariaveis("<MODELO-USADO-TROCA2>", "Modelo do veículo usado na troca Ocorrência 2"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COR-USADO-TROCA2>", "Cor do veículo usado na troca Ocorrência 2"));
                listaTipoVariaveis.Add(new TipoVariaveis("<ANO-MOD-USADO-TROCA2>", "Ano Modelo do veículo usado na troca Ocorrência 2"));
                listaTipoVariaveis.Add(new TipoVariaveis("<ANO-FAB-USADO-TROCA2>", "Ano Fabricação do veículo usado na troca Ocorrência 2"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COMB-USADO-TROCA2>", "Combustível do veículo usado na troca Ocorrência 2"));
                listaTipoVariaveis.Add(new TipoVariaveis("<AVALIACAO-USADO-TROCA2>", "Valor da Avaliação do veículo usado na troca Ocorrência 2"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CHASSI-USADO-TROCA2>", "Número do chassi do veículo usado na troca Ocorrência 2"));
                listaTipoVariaveis.Add(new TipoVariaveis("<KM-USADO-TROCA2>", "Km do veículo usado na troca Ocorrência 2"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VERSAO-USADO-TROCA2>", "Versão do Veículo Usado na troca Ocorrência 2"));
                listaTipoVariaveis.Add(new TipoVariaveis("<NRO-AVALIACAO2>", "Número da Avaliação Ocorrência 2"));
                listaTipoVariaveis.Add(new TipoVariaveis("<PLACA-USADO-TROCA3>", "Placa do veículo usado na troca Ocorrência 3"));
                listaTipoVariaveis.Add(new TipoVariaveis("<MODELO-USADO-TROCA3>", "Modelo do veículo usado na troca Ocorrência 3"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COR-USADO-TROCA3>", "Cor do veículo usado na troca Ocorrência 3"));
                listaTipoVariaveis.Add(new TipoVariaveis("<ANO-MOD-USADO-TROCA3>", "Ano Modelo do veículo usado na troca Ocorrência 3"));
                listaTipoVariaveis.Add(new TipoVariaveis("<ANO-FAB-USADO-TROCA3>", "Ano Fabricação do veículo usado na troca Ocorrência 3"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COMB-USADO-TROCA3>", "Combustível do veículo usado na troca Ocorrência 3"));
                listaTipoVariaveis.Add(new TipoVariaveis("<AVALIACAO-USADO-TROCA3>", "Valor da Avaliação do veículo usado na troca Ocorrência 3"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CHASSI-USADO-TROCA3>", "Número do chassi do veículo usado na troca Ocorrência 3"));
                listaTipoVariaveis.Add(new TipoVariaveis("<KM-USADO-TROCA3>", "Km do veículo usado na troca Ocorrência 3"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VERSAO-USADO-TROCA3>", "Versão do Veículo Usado na troca Ocorrência 3"));
                listaTipoVariaveis.Add(new TipoVariaveis("<RENAVAM-USADO-TROCA3>", "RENAVAM do Veículo Usado na troca Ocorrência 3"));
                listaTipoVariaveis.Add(new TipoVariaveis("<NRO-AVALIACAO3>", "Número da Avaliação Ocorrência 3"));
                // Payments use twelve slots of seven fields each: number, condition code,
                // condition description, identification, description, value and due date, with the
                // slot number at the end of every token.
                listaTipoVariaveis.Add(new TipoVariaveis("Dados das Condições de Pagamento:", null));
                listaTipoVariaveis.Add(new TipoVariaveis("<NRO-PAGAMENTO1>", "Número do Pagamento Ocorrência 1"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CODIGO-COND-PAGAMENTO1>", "Código da Condição de Pagamento do Pagamento Ocorrência 1"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-COND-PAGAMENTO1>", "Descrição da Condição de Pagamento do Pagamento Ocorrência 1"));
                listaTipoVariaveis.Add(new TipoVariaveis("<IDENTIFICACAO-PAGAMENTO1>", "Identificação do Pagamento Ocorrência 1"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-PAGAMENTO1>", "Descrição do Pagamento Ocorrência 1"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VAL-PAGAMENTO1>", "Valor do Pagamento Ocorrência 1"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DTA-VECTO-PAGAMENTO1>", "Data de Vencimento do Pagamento Ocorrência 1"));
                listaTipoVariaveis.Add(new TipoVariaveis("<NRO-PAGAMENTO2>", "Número do Pagamento Ocorrência 2"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CODIGO-COND-PAGAMENTO2>", "Código da Condição de Pagamento do Pagamento Ocorrência 2"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-COND-PAGAMENTO2>", "Descrição da Condição de Pagamento do Pagamento Ocorrência 2"));
                listaTipoVariaveis.Add(new TipoVariaveis("<IDENTIFICACAO-PAGAMENTO2>", "Identificação do Pagamento Ocorrência 2"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-PAGAMENTO2>", "Descrição do Pagamento Ocorrência 2"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VAL-PAGAMENTO2>", "Valor do Pagamento Ocorrência 2"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DTA-VECTO-PAGAMENTO2>", "Data de Vencimento do Pagamento Ocorrência 2"));
                listaTipoVariaveis.Add(new TipoVariaveis("<NRO-PAGAMENTO3>", "Número do Pagamento Ocorrência 3"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CODIGO-COND-PAGAMENTO3>", "Código da Condição de Pagamento do Pagamento Ocorrência 3"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-COND-PAGAMENTO3>", "Descrição da Condição de Pagamento do Pagamento Ocorrência 3"));
                listaTipoVariaveis.Add(new TipoVariaveis("<IDENTIFICACAO-PAGAMENTO3>", "Identificação do Pagamento Ocorrência 3"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-PAGAMENTO3>", "Descrição do Pagamento Ocorrência 3"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VAL-PAGAMENTO3>", "Valor do Pagamento Ocorrência 3"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DTA-VECTO-PAGAMENTO3>", "Data de Vencimento do Pagamento Ocorrência 3"));
                listaTipoVariaveis.Add(new TipoVariaveis("<NRO-PAGAMENTO4>", "Número do Pagamento Ocorrência 4"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CODIGO-COND-PAGAMENTO4>", "Código da Condição de Pagamento do Pagamento Ocorrência 4"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-COND-PAGAMENTO4>", "Descrição da Condição de Pagamento do Pagamento Ocorrência 4"));
                listaTipoVariaveis.Add(new TipoVariaveis("<IDENTIFICACAO-PAGAMENTO4>", "Identificação do Pagamento Ocorrência 4"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-PAGAMENTO4>", "Descrição do Pagamento Ocorrência 4"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VAL-PAGAMENTO4>", "Valor do Pagamento Ocorrência 4"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DTA-VECTO-PAGAMENTO4>", "Data de Vencimento do Pagamento Ocorrência 4"));
                listaTipoVariaveis.Add(new TipoVariaveis("<NRO-PAGAMENTO5>", "Número do Pagamento Ocorrência 5"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CODIGO-COND-PAGAMENTO5>", "Código da Condição de Pagamento do Pagamento Ocorrência 5"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-COND-PAGAMENTO5>", "Descrição da Condição de Pagamento do Pagamento Ocorrência 5"));
                listaTipoVariaveis.Add(new TipoVariaveis("<IDENTIFICACAO-PAGAMENTO5>", "Identificação do Pagamento Ocorrência 5"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-PAGAMENTO5>", "Descrição do Pagamento Ocorrência 5"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VAL-PAGAMENTO5>", "Valor do Pagamento Ocorrência 5"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DTA-VECTO-PAGAMENTO5>", "Data de Vencimento do Pagamento Ocorrência 5"));
                listaTipoVariaveis.Add(new TipoVariaveis("<NRO-PAGAMENTO6>", "Número do Pagamento Ocorrência 6"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CODIGO-COND-PAGAMENTO6>", "Código da Condição de Pagamento do Pagamento Ocorrência 6"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-COND-PAGAMENTO6>", "Descrição da Condição de Pagamento do Pagamento Ocorrência 6"));
                listaTipoVariaveis.Add(new TipoVariaveis("<IDENTIFICACAO-PAGAMENTO6>", "Identificação do Pagamento Ocorrência 6"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-PAGAMENTO6>", "Descrição do Pagamento Ocorrência 6"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VAL-PAGAMENTO6>", "Valor do Pagamento Ocorrência 6"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DTA-VECTO-PAGAMENTO6>", "Data de Vencimento do Pagamento Ocorrência 6"));
                // TOTAL-PAGAMENTOS sits between payment slot 6 and slot 7, so that is where it
                // appears in the returned order; moving it changes only its position in the list,
                // not any slot's token.
                listaTipoVariaveis.Add(new TipoVariaveis("<TOTAL-PAGAMENTOS>", "Valor total dos Pagamentos"));
                listaTipoVariaveis.Add(new TipoVariaveis("<NRO-PAGAMENTO7>", "Número do Pagamento Ocorrência 7"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CODIGO-COND-PAGAMENTO7>", "Código da Condição de Pagamento do Pagamento Ocorrência 7"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-COND-PAGAMENTO7>", "Descrição da Condição de Pagamento do Pagamento Ocorrência 7"));
                listaTipoVariaveis.Add(new TipoVariaveis("<IDENTIFICACAO-PAGAMENTO7>", "Identificação do Pagamento Ocorrência 7"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-PAGAMENTO7>", "Descrição do Pagamento Ocorrência 7"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VAL-PAGAMENTO7>", "Valor do Pagamento Ocorrência 7"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DTA-VECTO-PAGAMENTO7>", "Data de Vencimento do Pagamento Ocorrência 7"));
                listaTipoVariaveis.Add(new TipoVariaveis("<NRO-PAGAMENTO8>", "Número do Pagamento Ocorrência 8"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CODIGO-COND-PAGAMENTO8>", "Código da Condição de Pagamento do Pagamento Ocorrência 8"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-COND-PAGAMENTO8>", "Descrição da Condição de Pagamento do Pagamento Ocorrência 8"));
                listaTipoVariaveis.Add(new TipoVariaveis("<IDENTIFICACAO-PAGAMENTO8>", "Identificação do Pagamento Ocorrência 8"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-PAGAMENTO8>", "Descrição do Pagamento Ocorrência 8"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VAL-PAGAMENTO8>", "Valor do Pagamento Ocorrência 8"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DTA-VECTO-PAGAMENTO8>", "Data de Vencimento do Pagamento Ocorrência 8"));
                listaTipoVariaveis.Add(new TipoVariaveis("<NRO-PAGAMENTO9>", "Número do Pagamento Ocorrência 9"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CODIGO-COND-PAGAMENTO9>", "Código da Condição de Pagamento do Pagamento Ocorrência 9"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-COND-PAGAMENTO9>", "Descrição da Condição de Pagamento do Pagamento Ocorrência 9"));
                listaTipoVariaveis.Add(new TipoVariaveis("<IDENTIFICACAO-PAGAMENTO9>", "Identificação do Pagamento Ocorrência 9"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-PAGAMENTO9>", "Descrição do Pagamento Ocorrência 9"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VAL-PAGAMENTO9>", "Valor do Pagamento Ocorrência 9"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DTA-VECTO-PAGAMENTO9>", "Data de Vencimento do Pagamento Ocorrência 9"));
                listaTipoVariaveis.Add(new TipoVariaveis("<NRO-PAGAMENTO10>", "Número do Pagamento Ocorrência 10"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CODIGO-COND-PAGAMENTO10>", "Código da Condição de Pagamento do Pagamento Ocorrência 10"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-COND-PAGAMENTO10>", "Descrição da Condição de Pagamento do Pagamento Ocorrência 10"));
                listaTipoVariaveis.Add(new TipoVariaveis("<IDENTIFICACAO-PAGAMENTO10>", "Identificação do Pagamento Ocorrência 10"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-PAGAMENTO10>", "Descrição do Pagamento Ocorrência 10"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VAL-PAGAMENTO10>", "Valor do Pagamento Ocorrência 10"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DTA-VECTO-PAGAMENTO10>", "Data de Vencimento do Pagamento Ocorrência 10"));
                listaTipoVariaveis.Add(new TipoVariaveis("<NRO-PAGAMENTO11>", "Número do Pagamento Ocorrência 11"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CODIGO-COND-PAGAMENTO11>", "Código da Condição de Pagamento do Pagamento Ocorrência 11"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-COND-PAGAMENTO11>", "Descrição da Condição de Pagamento do Pagamento Ocorrência 11"));
                listaTipoVariaveis.Add(new TipoVariaveis("<IDENTIFICACAO-PAGAMENTO11>", "Identificação do Pagamento Ocorrência 11"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-PAGAMENTO11>", "Descrição do Pagamento Ocorrência 11"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VAL-PAGAMENTO11>", "Valor do Pagamento Ocorrência 11"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DTA-VECTO-PAGAMENTO11>", "Data de Vencimento do Pagamento Ocorrência 11"));
                listaTipoVariaveis.Add(new TipoVariaveis("<NRO-PAGAMENTO12>", "Número do Pagamento Ocorrência 12"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CODIGO-COND-PAGAMENTO12>", "Código da Condição de Pagamento do Pagamento Ocorrência 12"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-COND-PAGAMENTO12>", "Descrição da Condição de Pagamento do Pagamento Ocorrência 12"));
                listaTipoVariaveis.Add(new TipoVariaveis("<IDENTIFICACAO-PAGAMENTO12>", "Identificação do Pagamento Ocorrência 12"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-PAGAMENTO12>", "Descrição do Pagamento Ocorrência 12"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VAL-PAGAMENTO12>", "Valor do Pagamento Ocorrência 12"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DTA-VECTO-PAGAMENTO12>", "Data de Vencimento do Pagamento Ocorrência 12"));
                // The finance company group has the usual address run plus CNPJ, state
                // registration, phone, internal code, foundation date and fax, all suffixed
                // -FINANCEIRA.
                listaTipoVariaveis.Add(new TipoVariaveis("Dados da Financeira:", null));
                listaTipoVariaveis.Add(new TipoVariaveis("<NOME-FINANCEIRA>", "Nome da Financeira"));
                listaTipoVariaveis.Add(new TipoVariaveis("<ENDERECO-FINANCEIRA>", "Endereço da Financeira"));
                listaTipoVariaveis.Add(new TipoVariaveis("<BAIRRO-FINANCEIRA>", "Bairro da Financeira"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CEP-FINANCEIRA>", "CEP da Financeira"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CIDADE-FINANCEIRA>", "Cidade da Financeira"));
                listaTipoVariaveis.Add(new TipoVariaveis("<UF-FINANCEIRA>", "Estado da Financeira"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CNPJ-FINANCEIRA>", "CNPJ da Financeira"));
                listaTipoVariaveis.Add(new TipoVariaveis("<IE-FINANCEIRA>", "Inscrição  Estadual da Financeira"));
                listaTipoVariaveis.Add(new TipoVariaveis("<TELEFONE-FINANCEIRA>", "Telefone da Financeira"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CODIGO-FINANCEIRA>", "Código Interno da Financeira"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DTA-FUNDACAO-FINANCEIRA>", "Data da Fundação da Financeira"));
                listaTipoVariaveis.Add(new TipoVariaveis("<FAX-FINANCEIRA>", "Fax da Financeira"));
                // The last two entries follow the finance group without a heading of their own:
                // expected delivery date and the current date, here spelled "<DTA-ATUAL>" in the
                // DTA- style this block also uses for other dates.
                listaTipoVariaveis.Add(new TipoVariaveis("<DTA-PREVISTA-ENTREGA>", "Data Prevista de Entrega"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DTA-ATUAL>", "Data Atual"));
            }

            // Financing application type. It covers the product (CDC or leasing per the
            // description), the client's personal data, addresses, residence, phones, jobs, spouse
            // data, assets and references, the vehicle, the deal figures and, near the end,
            // company data such as state registration, board registration, capital, revenue and
            // partners.
            if (tipo == 'F')
            {
                listaTipoVariaveis.Add(new TipoVariaveis("<PRODUTO>", "CDC ou Leasing"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DATA>", "Data corrente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<NOME-CLIENTE>", "Nome do cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VENDEDOR>", "Nome do vendedor"));
                // This block spells the client tax token "<CPF-CNPJ-CLIENTE>" and gives identity
                // document and issuing body as separate tokens, unlike the combined IERG tokens of
                // other blocks.
                listaTipoVariaveis.Add(new TipoVariaveis("<CPF-CNPJ-CLIENTE>", "CPF/CNPJ Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<IDENTIDADE-CLIENTE>", "Identidade Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<ORGAO-EXPEDIDOR-CLIENTE>", "Orgão Expedidor Identidade"));
                // Parents' names, nationality, sex, marital status and number of dependants appear
                // only in this block; no other type offers tokens for them.
                listaTipoVariaveis.Add(new TipoVariaveis("<DATA-NASC-CLIENTE>", "Data Nascimento Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<NOME-MAE-CLIENTE>", "Nome da Mãe do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<NOME-PAI-CLIENTE>", "Nome do Pai do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<NACIONALIDADE-CLIENTE>", "Nacionalidade do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<SEXO-CLIENTE>", "Sexo do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<ESTADO-CIVIL-CLIENTE>", "Estado Civil do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<QTD-DEPENDENTES>", "Quantidade de Dependentes"));
                listaTipoVariaveis.Add(new TipoVariaveis("<EMAIL-TRABALHO>", "E-Mail do Trabalho"));
                listaTipoVariaveis.Add(new TipoVariaveis("<EMAIL-CASA>", "E-Mail Casa"));
                // Delivery and billing addresses are interleaved field by field: address,
                // district, city, state and postcode each appear first for delivery and then for
                // billing.
                listaTipoVariaveis.Add(new TipoVariaveis("<ENDERECO-ENTREGA>", "Endereço de Entrega"));
                listaTipoVariaveis.Add(new TipoVariaveis("<ENDERECO-COBRANCA>", "Endereço de Cobrança"));
                listaTipoVariaveis.Add(new TipoVariaveis("<BAIRRO-ENTREGA>", "Bairro de Entrega"));
                listaTipoVariaveis.Add(new TipoVariaveis("<BAIRRO-COBRANCA>", "Bairro de Cobrança"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CIDADE-ENTREGA>", "Cidade de Entrega"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CIDADE-COBRANCA>", "Cidade de Cobrança"));
                listaTipoVariaveis.Add(new TipoVariaveis("<UF-ENTREGA>", "Estado de Entrega"));
                listaTipoVariaveis.Add(new TipoVariaveis("<UF-COBRANCA>", "Estado de Cobrança"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CEP-ENTREGA>", "CEP de Entrega"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CEP-COBRANÇA>", "CEP de Cobrança"));
                // Residence time, residence type and rent or instalment value describe the
                // client's housing and have no counterpart in the other blocks.
                listaTipoVariaveis.Add(new TipoVariaveis("<TEMPO-RESIDENCIA>", "Tempo de Residência"));
                listaTipoVariaveis.Add(new TipoVariaveis("<TIPO-RESIDENCIA>", "Tipo de Residência"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-ALUGUEL-PRESTACAO>", "Valor Aluguel Prestação"));
                // Phone numbers here are split into area code (DDD) and number tokens for home and
                // mobile, and again further down for the business phone and the spouse's business
                // phone.
                listaTipoVariaveis.Add(new TipoVariaveis("<DDD-CLIENTE>", "DDD do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<TELEFONE-CLIENTE>", "Telefone do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DDD-CELULAR-CLIENTE>", "DDD Celular do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CELULAR-CLIENTE>", "Celular do Cliente"));
                // There are three job entries, current, previous and a second previous, each with
                // a LOGRADOURO address token below; the two previous jobs share the same
                // description text, so only the token name tells them apart.
                listaTipoVariaveis.Add(new TipoVariaveis("<EMPREGO-ATUAL-CLIENTE>", "Emprego Atual do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<EMPREGO-ANTERIOR-CLIENTE>", "Emprego Anterior do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<EMPREGO-ANTERIOR2-CLIENTE>", "Emprego Anterior do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<LOGRADOURO_EMPREGO_ATUAL>", "Endereço Emprego Atual do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<LOGRADOURO_EMPREGO_ANTERIOR>", "Endereço Emprego Anterior do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<LOGRADOURO_EMPREGO2_ANTERIOR>", "Endereço Emprego Anterior do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DDD-COMERCIAL>", "DDD Comercial"));
                listaTipoVariaveis.Add(new TipoVariaveis("<TELEFONE-COMERCIAL>", "Telefone Comercial"));
                // Position, admission date, monthly income, income day and other income describe
                // the client's current job, and the spouse run below repeats them with a -CONJUGE
                // suffix.
                listaTipoVariaveis.Add(new TipoVariaveis("<CARGO>", "Cargo na Empresa"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DATA-ADMISSAO>", "Data de Admissão"));
                listaTipoVariaveis.Add(new TipoVariaveis("<RENDA-MENSAL>", "Renda Mensal/Salário"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DIA-RENDA>", "Dia da Renda/Salário"));
                listaTipoVariaveis.Add(new TipoVariaveis("<OUTROS-RENDIMENTOS>", "Outros Rendimentos"));
                // Spouse data mirrors the client's identity and employment fields with a -CONJUGE
                // suffix; the other-income token here is spelled "<OUTROS-RENDIMENTO-CONJUGE>", so
                // templates must use that exact text.
                listaTipoVariaveis.Add(new TipoVariaveis("<NOME-CONJUGE>", "Nome do Cônjuge"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CPF-CONJUGE>", "CPF Cônjuge"));
                listaTipoVariaveis.Add(new TipoVariaveis("<IDENTIDADE-CONJUGE>", "Identidade do Cônjuge"));
                listaTipoVariaveis.Add(new TipoVariaveis("<ORGAO-EXPEDIDOR-CONJUGE>", "Orgão Expedidor Id Cônjuge"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DATA-NASC-CONJUGE>", "Data Nascimento Cônjuge"));
                listaTipoVariaveis.Add(new TipoVariaveis("<EMPREGO-ATUAL-CONJUGE>", "Emprego Atual do Cônjuge"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DDD-COMERCIAL-CONJUGE>", "DDD Comercial do Cônjuge"));
                listaTipoVariaveis.Add(new TipoVariaveis("<TELEFONE-COMERCIAL-CONJUGE>", "Telefone Comercial do Cônjuge"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CARGO-CONJUGE>", "Cargo na Empresa do Cônjuge"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DATA-ADMISSAO-CONJUGE>", "Data de Admissão do Cônjuge"));
                listaTipoVariaveis.Add(new TipoVariaveis("<RENDA-MENSAL-CONJUGE>", "Renda Mensal/Salário do Cônjuge"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DIA-RENDA-CONJUGE>", "Dia da Renda/Salário do Cônjuge"));
                listaTipoVariaveis.Add(new TipoVariaveis("<OUTROS-RENDIMENTO-CONJUGE>", "Outros Rendimentos do Cônjuge"));
                // Repeating groups in this block list only the slot-1 token and state in the
                // description that the item occurs six times; unlike the 'V' block, slots 2 to 6
                // get no entries of their own, so the list shows one token per group.
                listaTipoVariaveis.Add(new TipoVariaveis("<TIPO-BEM1>", "Tipo de Bem - Ocorre 6 vezes"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESCRICAO-BEM1>", "Descrição do Bem - Ocorre 6 vezes"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-ATUAL-BEM1>", "Valor Atual do Bem - Ocorre 6 vezes"));
                // Bank references carry bank, branch and account; personal and commercial
                // references below carry name, DDD and phone, all in the same slot-1-only form.
                listaTipoVariaveis.Add(new TipoVariaveis("<REF-BANC-BANCO1>", "Referência Bancária – Banco - Ocorre 6 vezes"));
                listaTipoVariaveis.Add(new TipoVariaveis("<REF-BANC-AGENCIA1>", "Referência Bancária – Agência - Ocorre 6 vezes"));
                listaTipoVariaveis.Add(new TipoVariaveis("<REF-BANC-CONTA1>", "Referência Bancária – Conta Corrente - Ocorre 6 vezes"));
                listaTipoVariaveis.Add(new TipoVariaveis("<REF-PESSOAIS-NOME1>", "Referência Pessoais – Nome - Ocorre 6 vezes"));
                listaTipoVariaveis.Add(new TipoVariaveis("<REF-PESSOAIS-DDD1>", "Referência Pessoais – DDD - Ocorre 6 vezes"));
                listaTipoVariaveis.Add(new TipoVariaveis("<REF-PESSOAIS-TELEFONE1>", "Referência Pessoais – Telefone - Ocorre 6 vezes"));
                listaTipoVariaveis.Add(new TipoVariaveis("<REF-COMERCIAIS-NOME1>", "Referência Comerciais – Nome - Ocorre 6 vezes"));
                listaTipoVariaveis.Add(new TipoVariaveis("<REF-COMERCIAIS-DDD1>", "Referência Comerciais – DDD - Ocorre 6 vezes"));
                listaTipoVariaveis.Add(new TipoVariaveis("<REF-COMERCIAIS-TELEFONE1>", "Referência Comerciais – Telefone - Ocorre 6 vezes"));
                // Vehicle tokens here use a VEICULO- prefix rather than the -VEICULO suffix of the
                // 'V' block, and cover only brand, model, the two years, plate and fuel.
                listaTipoVariaveis.Add(new TipoVariaveis("<VEICULO-MARCA>", "Marca do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VEICULO-MODELO>", "Modelo do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VEICULO-ANO-FAB>", "Ano de Fabricação"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VEICULO-ANO-MOD>", "Ano do Modelo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VEICULO-PLACA>", "Placa do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VEICULO-COMBUSTIVEL>", "Combustível do Veículo"));
                // Deal tokens all start with NEGOCIO-: value of the asset, down payment, TAC,
                // financed amount, table, coefficient, term and instalment.
                listaTipoVariaveis.Add(new TipoVariaveis("<NEGOCIO-VALOR>", "Valor do Bem"));
                listaTipoVariaveis.Add(new TipoVariaveis("<NEGOCIO-ENTRADA>", "Valor da Entrada"));
                listaTipoVariaveis.Add(new TipoVariaveis("<NEGOCIO-TAC>", "Valor do TAC"));
                listaTipoVariaveis.Add(new TipoVariaveis("<NEGOCIO-VALOR-FINANCIADO>", "Valor Financiado"));
                listaTipoVariaveis.Add(new TipoVariaveis("<NEGOCIO-TABELA>", "Tabela"));
                listaTipoVariaveis.Add(new TipoVariaveis("<NEGOCIO-COEFICIENTE>", "Coeficiente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<NEGOCIO-PRAZO>", "Prazo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<NEGOCIO-PRESTACAO>", "Valor da Prestação"));
                // Company-client tokens follow; their names carry no -CLIENTE suffix, and they sit
                // after the vehicle and deal tokens rather than next to the personal data.
                listaTipoVariaveis.Add(new TipoVariaveis("<INSCRICAO-ESTADUAL>", "Inscrição Estadual"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DATA-FUNDACAO>", "Data da Fundação"));
                listaTipoVariaveis.Add(new TipoVariaveis("<RAMO-ATIVIDADE>", "Ramo de Atividade"));
                listaTipoVariaveis.Add(new TipoVariaveis("<REGISTRO-JUNTA>", "Registro na Junta"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DATA-REGISTRO-JUNTA>", "Data Registro na Junta"));
                listaTipoVariaveis.Add(new TipoVariaveis("<NUMERO-EMPREGADOS>", "Número de Empregados"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CAPITAL-REGISTRADO>", "Capital Registrado"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CAPITAL-INTEGRALIZADO>", "Capital Integralizado"));
                listaTipoVariaveis.Add(new TipoVariaveis("<FATURAMENTO-MENSAL>", "Faturamento Mensal"));
                // Partners use the same slot-1-only pattern as assets and references, with four
                // fields per partner, each described as occurring six times.
                listaTipoVariaveis.Add(new TipoVariaveis("<SOCIO-CPF-CNPJ1>", "CPF/CNPJ do Sócio - Ocorre 6 vezes"));
                listaTipoVariaveis.Add(new TipoVariaveis("<SOCIO-NOME1>", "Nome do Sócio - Ocorre 6 vezes"));
                listaTipoVariaveis.Add(new TipoVariaveis("<SOCIO-NROCOTAS1>", "Número de Cotas do Sócio - Ocorre 6 vezes"));
                listaTipoVariaveis.Add(new TipoVariaveis("<SOCIO-VALCOTAS1>", "Valor das Cotas do Sócio - Ocorre 6 vezes"));
            }

            // Leaflet type, by the descriptions: vehicle identity tokens followed by price and
            // financing figures, standard items, and header and footer text entered when the
            // leaflet is generated.
            if (tipo == 'N')
            {
                // Per the descriptions, CHASSI prints only the last six digits of the chassis, and
                // PLACA-CHASSI chooses between the plate and those six digits depending on whether
                // the vehicle is used or new.
                listaTipoVariaveis.Add(new TipoVariaveis("<CHASSI>", "Chassi do veículo (6 últimos números)"));
                listaTipoVariaveis.Add(new TipoVariaveis("<PLACA>", "Placa do veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<PLACA-CHASSI>", "Será impressa a Placa se o veículo for usado ou o Chassi(6 últimos números) se o veículo for novo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<ANO-MODELO>", "Ano Modelo do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<ANO-FABRICACAO>", "Ano Fabricação do veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COD-MODELO>", "Código do modelo do veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<EDICAO>", "Edição do modelo do veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<MODELO>", "Descrição do modelo do veículo"));
                // Optionals here are one token for the whole description of the vehicle's
                // optionals, not numbered slots as in the 'V' and 'A' blocks.
                listaTipoVariaveis.Add(new TipoVariaveis("<OPCIONAIS>", "Descrição dos Opcionais do veículo"));
                // PRECO-AVISTA is described as the "Preço Revenda" field of the vehicle record,
                // and PRECO-DE as that cash price plus the amount typed in the "Mais R$" field by
                // price band.
                listaTipoVariaveis.Add(new TipoVariaveis("<PRECO-AVISTA>", "Preço à vista do veículo (Campo \"Preço Revenda\"do cadastro do veículo)"));
                listaTipoVariaveis.Add(new TipoVariaveis("<PRECO-DE>", "Preço à vista mais o valor informado no campoMais R$, conforme faixas"));
                // Rate, term, instalment, financed total and computed entry are each described as
                // depending on the financing company and term registered for the vehicle.
                listaTipoVariaveis.Add(new TipoVariaveis("<TAXA-JURO>", "Taxa de juros conforme a financeira e prazo cadastrados para o veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<PRAZO>", "Prazo conforme a financeira cadastrada para o veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-PARCELA>", "Valor da parcela calculada conforme a financeira e prazo cadastrados para o veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-FINANCIADO>", "Valor Total financiado conforme a financeira e prazo cadastrados para o veículo"));
                // Two entry values are offered, one computed from the registered financing data
                // and one typed in when the leaflet is generated, so a template can show either.
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-ENTRADA-CALCULADO>", "Valor da Entrada calculado conforme a financeira e prazo cadastrados para o veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-ENTRADA-INFORMADO>", "Valor da Entrada informado no momento da geração do Panfleto"));
                listaTipoVariaveis.Add(new TipoVariaveis("<ITENS-SERIE>", "Itens de série do modelo do veículo."));
                // Header and footer share the same description text, that the field is entered
                // when the leaflet is generated; only the token name distinguishes them.
                listaTipoVariaveis.Add(new TipoVariaveis("<CABECALHO>", "Campo informado na Geração do Panfleto."));
                listaTipoVariaveis.Add(new TipoVariaveis("<RODAPE>", "Campo informado na Geração do Panfleto."));
            }

            // Evaluation type, laid out with heading entries like the 'V' block: dealer name,
            // evaluation data, client, vehicle, thirty optionals, twelve components, twelve
            // services, and user and owner data.
            if (tipo == 'A')
            {
                listaTipoVariaveis.Add(new TipoVariaveis("Dados da Revenda:", null));
                listaTipoVariaveis.Add(new TipoVariaveis("<NOME-REVENDA>", "Nome da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("Dados da Avaliação:", null));
                // Evaluation data carries its number, issue date, evaluation date, validity date,
                // evaluator name and seller name, each as a single unnumbered token.
                listaTipoVariaveis.Add(new TipoVariaveis("<AVALIACAO>", "Número da avaliação"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DATA-EMISSAO>", "Data da emissão"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DATA-AVALIACAO>", "Data que foi feita a avaliação"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DATA-VALIDADE>", "Data da validade da avaliação"));
                listaTipoVariaveis.Add(new TipoVariaveis("<NOME-AVALIADOR>", "Nome do avaliador"));
                listaTipoVariaveis.Add(new TipoVariaveis("<NOME-VENDEDOR>", "Nome do vendedor"));
                listaTipoVariaveis.Add(new TipoVariaveis("Dados do Cliente :", null));
                listaTipoVariaveis.Add(new TipoVariaveis("<NOME-CLIENTE>", "Nome do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<TELEFONE-CLIENTE>", "Telefone do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CELULAR-CLIENTE>", "Celular do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("Dados do Veículo:", null));
                // Vehicle tokens here have no suffix at all ("<MARCA>", "<COR>", "<PLACA>"), and
                // include purchase date and door count alongside the usual identity fields.
                listaTipoVariaveis.Add(new TipoVariaveis("<VEICULO>", "Descrição do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<MARCA>", "Descrição da Marca do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<MODELO>", "Descrição do Modelo do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VERSAO>", "Versão"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COR>", "Descrição da cor do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COMBUSTIVEL>", "Descrição do combustível do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<RENAVAM>", "Código RENAVAM do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<PLACA>", "Número da Placa do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CHASSI>", "Número do Chassi do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<PORTAS>", "Número de portas do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DATA-AQUISICAO>", "Data de aquisição do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<ANO-FABRICACAO>", "Ano Fabricação do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<ANO-MODELO>", "Ano Modelo do Veículo"));
                // ALARME and SOM are described as alarm/observations and sound/restrictions, each
                // token covering two meanings per its description.
                listaTipoVariaveis.Add(new TipoVariaveis("<ALARME>", "Alarme/Observações"));
                listaTipoVariaveis.Add(new TipoVariaveis("<SOM>", "Som/Restrições"));
                // The intended vehicle and the transfer receipt are single tokens recorded with
                // the evaluation, ahead of the IPVA and licensing group.
                listaTipoVariaveis.Add(new TipoVariaveis("<VEICULO-PRETENDIDO>", "Veículo pretendido"));
                listaTipoVariaveis.Add(new TipoVariaveis("<RECIBO-TRANS>", "Recibo transferência"));
                // IPVA paid and licensing paid are described as yes/no statements, while the IPVA
                // year, due date and value and the pending fines have their own tokens.
                listaTipoVariaveis.Add(new TipoVariaveis("<IPVA-PAGO>", "O IPVA já esta pago"));
                listaTipoVariaveis.Add(new TipoVariaveis("<ANO-IPVA>", "Ano do IPVA"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DATA-VENCIMENTO-IPVA>", "Data vencimento IPVA"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-IPVA>", "Valor do IPVA"));
                listaTipoVariaveis.Add(new TipoVariaveis("<LICENCIAMENTO-PAGO>", "O licenciamento esta pago"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-MULTAS>", "Valor das multas pendentes"));
                // Evaluation value and market value are the closing figures of the vehicle group,
                // placed before the Opcionais heading.
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-AVALIACAO>", "Valor avaliação"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-MERCADO>", "Valor do mercado"));
                listaTipoVariaveis.Add(new TipoVariaveis("Opcionais:", null));
                // Optionals here carry a single token per slot, OPCIONAL1 to OPCIONAL30, with no
                // code or value fields.
                listaTipoVariaveis.Add(new TipoVariaveis("<OPCIONAL1>", "Opcional Ocorrência 1"));
                listaTipoVariaveis.Add(new TipoVariaveis("<OPCIONAL2>", "Opcional Ocorrência 2"));
                listaTipoVariaveis.Add(new TipoVariaveis("<OPCIONAL3>", "Opcional Ocorrência 3"));
                listaTipoVariaveis.Add(new TipoVariaveis("<OPCIONAL4>", "Opcional Ocorrência 4"));
                listaTipoVariaveis.Add(new TipoVariaveis("<OPCIONAL5>", "Opcional Ocorrência 5"));
                listaTipoVariaveis.Add(new TipoVariaveis("<OPCIONAL6>", "Opcional Ocorrência 6"));
                listaTipoVariaveis.Add(new TipoVariaveis("<OPCIONAL7>", "Opcional Ocorrência 7"));
                listaTipoVariaveis.Add(new TipoVariaveis("<OPCIONAL8>", "Opcional Ocorrência 8"));
                listaTipoVariaveis.Add(new TipoVariaveis("<OPCIONAL9>", "Opcional Ocorrência 9"));
                listaTipoVariaveis.Add(new TipoVariaveis("<OPCIONAL10>", "Opcional Ocorrência 10"));
                listaTipoVariaveis.Add(new TipoVariaveis("<OPCIONAL11>", "Opcional Ocorrência 11"));
                listaTipoVariaveis.Add(new TipoVariaveis("<OPCIONAL12>", "Opcional Ocorrência 12"));
                listaTipoVariaveis.Add(new TipoVariaveis("<OPCIONAL13>", "Opcional Ocorrência 13"));
                listaTipoVariaveis.Add(new TipoVariaveis("<OPCIONAL14>", "Opcional Ocorrência 14"));
                listaTipoVariaveis.Add(new TipoVariaveis("<OPCIONAL15>", "Opcional Ocorrência 15"));
                listaTipoVariaveis.Add(new TipoVariaveis("<OPCIONAL16>", "Opcional Ocorrência 16"));
                listaTipoVariaveis.Add(new TipoVariaveis("<OPCIONAL17>", "Opcional Ocorrência 17"));
                listaTipoVariaveis.Add(new TipoVariaveis("<OPCIONAL18>", "Opcional Ocorrência 18"));
                listaTipoVariaveis.Add(new TipoVariaveis("<OPCIONAL19>", "Opcional Ocorrência 19"));
                listaTipoVariaveis.Add(new TipoVariaveis("<OPCIONAL20>", "Opcional Ocorrência 20"));
                listaTipoVariaveis.Add(new TipoVariaveis("<OPCIONAL21>", "Opcional Ocorrência 21"));
                listaTipoVariaveis.Add(new TipoVariaveis("<OPCIONAL22>", "Opcional Ocorrência 22"));
                listaTipoVariaveis.Add(new TipoVariaveis("<OPCIONAL23>", "Opcional Ocorrência 23"));
                listaTipoVariaveis.Add(new TipoVariaveis("<OPCIONAL24>", "Opcional Ocorrência 24"));
                listaTipoVariaveis.Add(new TipoVariaveis("<OPCIONAL25>", "Opcional Ocorrência 25"));
                listaTipoVariaveis.Add(new TipoVariaveis("<OPCIONAL26>", "Opcional Ocorrência 26"));
                listaTipoVariaveis.Add(new TipoVariaveis("<OPCIONAL27>", "Opcional Ocorrência 27"));
                listaTipoVariaveis.Add(new TipoVariaveis("<OPCIONAL28>", "Opcional Ocorrência 28"));
                listaTipoVariaveis.Add(new TipoVariaveis("<OPCIONAL29>", "Opcional Ocorrência 29"));
                listaTipoVariaveis.Add(new TipoVariaveis("<OPCIONAL30>", "Opcional Ocorrência 30"));
                // Components use twelve slots of three tokens each: component, characteristic and
                // situation, with the slot number at the end of each token.
                listaTipoVariaveis.Add(new TipoVariaveis("Componentes:", null));
                listaTipoVariaveis.Add(new TipoVariaveis("<COMPONENTE1>", "Componente Ocorrência 1"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CARACTERISTICA1>", "Característica do componente Ocorrência 1"));
                listaTipoVariaveis.Add(new TipoVariaveis("<SITUACAO1>", "Situação do componente Ocorrência 1"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COMPONENTE2>", "Componente Ocorrência 2"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CARACTERISTICA2>", "Característica do componente Ocorrência 2"));
                listaTipoVariaveis.Add(new TipoVariaveis("<SITUACAO2>", "Situação do componente Ocorrência 2"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COMPONENTE3>", "Componente Ocorrência 3"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CARACTERISTICA3>", "Característica do componente Ocorrência 3"));
                listaTipoVariaveis.Add(new TipoVariaveis("<SITUACAO3>", "Situação do componente Ocorrência 3"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COMPONENTE4>", "Componente Ocorrência 4"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CARACTERISTICA4>", "Característica do componente Ocorrência 4"));
                listaTipoVariaveis.Add(new TipoVariaveis("<SITUACAO4>", "Situação do componente Ocorrência 4"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COMPONENTE5>", "Componente Ocorrência 5"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CARACTERISTICA5>", "Característica do componente Ocorrência 5"));
                listaTipoVariaveis.Add(new TipoVariaveis("<SITUACAO5>", "Situação do componente Ocorrência 5"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COMPONENTE6>", "Componente Ocorrência 6"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CARACTERISTICA6>", "Característica do componente Ocorrência 6"));
                listaTipoVariaveis.Add(new TipoVariaveis("<SITUACAO6>", "Situação do componente Ocorrência 6"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COMPONENTE7>", "Componente Ocorrência 7"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CARACTERISTICA7>", "Característica do componente Ocorrência 7"));
                listaTipoVariaveis.Add(new TipoVariaveis("<SITUACAO7>", "Situação do componente Ocorrência 7"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COMPONENTE8>", "Componente Ocorrência 8"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CARACTERISTICA8>", "Característica do componente Ocorrência 8"));
                listaTipoVariaveis.Add(new TipoVariaveis("<SITUACAO8>", "Situação do componente Ocorrência 8"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COMPONENTE9>", "Componente Ocorrência 9"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CARACTERISTICA9>", "Característica do componente Ocorrência 9"));
                listaTipoVariaveis.Add(new TipoVariaveis("<SITUACAO9>", "Situação do componente Ocorrência 9"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COMPONENTE10>", "Componente Ocorrência 10"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CARACTERISTICA10>", "Característica do componente Ocorrência 10"));
                listaTipoVariaveis.Add(new TipoVariaveis("<SITUACAO10>", "Situação do componente Ocorrência 10"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COMPONENTE11>", "Componente Ocorrência 11"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CARACTERISTICA11>", "Característica do componente Ocorrência 11"));
                listaTipoVariaveis.Add(new TipoVariaveis("<SITUACAO11>", "Situação do componente Ocorrência 11"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COMPONENTE12>", "Componente Ocorrência 12"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CARACTERISTICA12>", "Característica do componente Ocorrência 12"));
                listaTipoVariaveis.Add(new TipoVariaveis("<SITUACAO12>", "Situação do componente Ocorrência 12"));
                // Services use twelve slots of sequence, description and value, the slot number
                // again closing each token name.
                listaTipoVariaveis.Add(new TipoVariaveis("Serviços:", null));
                listaTipoVariaveis.Add(new TipoVariaveis("<SEQ-SERVICO1>", "Sequência Serviço Ocorrência 1"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DES-SERVICO1>", "Descrição do Serviço Ocorrência 1"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-SERVICO1>", "Valor do Serviço Ocorrência 1"));
                listaTipoVariaveis.Add(new TipoVariaveis("<SEQ-SERVICO2>", "Sequência Serviço Ocorrência 2"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DES-SERVICO2>", "Descrição do Serviço Ocorrência 2"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-SERVICO2>", "Valor do Serviço Ocorrência 2"));
                listaTipoVariaveis.Add(new TipoVariaveis("<SEQ-SERVICO3>", "Sequência Serviço Ocorrência 3"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DES-SERVICO3>", "Descrição do Serviço Ocorrência 3"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-SERVICO3>", "Valor do Serviço Ocorrência 3"));
                listaTipoVariaveis.Add(new TipoVariaveis("<SEQ-SERVICO4>", "Sequência Serviço Ocorrência 4"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DES-SERVICO4>", "Descrição do Serviço Ocorrência 4"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-SERVICO4>", "Valor do Serviço Ocorrência 4"));
                listaTipoVariaveis.Add(new TipoVariaveis("<SEQ-SERVICO5>", "Sequência Serviço Ocorrência 5"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DES-SERVICO5>", "Descrição do Serviço Ocorrência 5"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-SERVICO5>", "Valor do Serviço Ocorrência 5"));
                listaTipoVariaveis.Add(new TipoVariaveis("<SEQ-SERVICO6>", "Sequência Serviço Ocorrência 6"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DES-SERVICO6>", "Descrição do Serviço Ocorrência 6"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-SERVICO6>", "Valor do Serviço Ocorrência 6"));
                listaTipoVariaveis.Add(new TipoVariaveis("<SEQ-SERVICO7>", "Sequência Serviço Ocorrência 7"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DES-SERVICO7>", "Descrição do Serviço Ocorrência 7"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-SERVICO7>", "Valor do Serviço Ocorrência 7"));
                listaTipoVariaveis.Add(new TipoVariaveis("<SEQ-SERVICO8>", "Sequência Serviço Ocorrência 8"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DES-SERVICO8>", "Descrição do Serviço Ocorrência 8"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-SERVICO8>", "Valor do Serviço Ocorrência 8"));
                listaTipoVariaveis.Add(new TipoVariaveis("<SEQ-SERVICO9>", "Sequência Serviço Ocorrência 9"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DES-SERVICO9>", "Descrição do Serviço Ocorrência 9"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-SERVICO9>", "Valor do Serviço Ocorrência 9"));
                listaTipoVariaveis.Add(new TipoVariaveis("<SEQ-SERVICO10>", "Sequência Serviço Ocorrência 10"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DES-SERVICO10>", "Descrição do Serviço Ocorrência 10"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-SERVICO10>", "Valor do Serviço Ocorrência 10"));
                listaTipoVariaveis.Add(new TipoVariaveis("<SEQ-SERVICO11>", "Sequência Serviço Ocorrência 11"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DES-SERVICO11>", "Descrição do Serviço Ocorrência 11"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-SERVICO11>", "Valor do Serviço Ocorrência 11"));
                listaTipoVariaveis.Add(new TipoVariaveis("<SEQ-SERVICO12>", "Sequência Serviço Ocorrência 12"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DES-SERVICO12>", "Descrição do Serviço Ocorrência 12"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR-SERVICO12>", "Valor do Serviço Ocorrência 12"));
                // After the user name the owner tokens follow; they mix separators, such as
                // "<NOME_PROPRIETARIO>" with an underscore and "<ENDERECO-PROPRIETARIO>" with a
                // hyphen, and template text must copy each one as spelled.
                listaTipoVariaveis.Add(new TipoVariaveis("Dados do Usuário:", null));
                listaTipoVariaveis.Add(new TipoVariaveis("<NOME-USUARIO>", "Nome do Usuário"));
                listaTipoVariaveis.Add(new TipoVariaveis("<NOME_PROPRIETARIO>", "Nome do Proprietário"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CPF_CNPJ-PROPRIETARIO>", "CPF/CNPJ do Proprietário"));
                listaTipoVariaveis.Add(new TipoVariaveis("<TIPO_VIA-PROPRIETARIO>", "Tipo da Via do Endereço do Proprietário"));
                listaTipoVariaveis.Add(new TipoVariaveis("<ENDERECO-PROPRIETARIO>", "Endereço do Proprietário"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COMPLEMENTO-PROPRIETARIO>", "Complemento do Endereço do Proprietário"));
                listaTipoVariaveis.Add(new TipoVariaveis("<BAIRRO-PROPRIETARIO>", "Bairro do Proprietário"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CIDADE-PROPRIETARIO>", "Cidade do Proprietário"));
                listaTipoVariaveis.Add(new TipoVariaveis("<ESTADO-PROPRIETARIO>", "Estado do Proprietário"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CEP-PROPRIETARIO>", "CEP do Proprietário"));
                listaTipoVariaveis.Add(new TipoVariaveis("<RG-PROPRIETARIO>", "CPF do Proprietário"));
            }

            // Type 'T' writes its multi-word tokens with underscores, such as
            // "<CPF_CNPJ_PROPRIETARIO>"; it lists date, company, dealer, owner address, dealer
            // legal and trade names with address, and five vehicle fields.
            if (tipo == 'T')
            {
                // "<DATA>", "<EMPRESA>" and "<REVENDA>" are one-word tokens with no separators,
                // described as current date, company and dealer.
                listaTipoVariaveis.Add(new TipoVariaveis("<DATA>", "Data Atual"));
                listaTipoVariaveis.Add(new TipoVariaveis("<EMPRESA>", "Empresa"));
                listaTipoVariaveis.Add(new TipoVariaveis("<REVENDA>", "Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<NOME_PROPRIETARIO>", "Nome do Proprietário"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CPF_CNPJ_PROPRIETARIO>", "CPF/CNPJ do Proprietário"));
                listaTipoVariaveis.Add(new TipoVariaveis("<TIPO_VIA_PROPRIETARIO>", "Tipo da Via do Endereço do Proprietário"));
                listaTipoVariaveis.Add(new TipoVariaveis("<ENDERECO_PROPRIETARIO>", "Endereço do Proprietário"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COMPLEMENTO_PROPRIETARIO>", "Complemento do Endereço do Proprietário"));
                listaTipoVariaveis.Add(new TipoVariaveis("<BAIRRO_PROPRIETARIO>", "Bairro do Proprietário"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CIDADE_PROPRIETARIO>", "Cidade do Proprietário"));
                listaTipoVariaveis.Add(new TipoVariaveis("<ESTADO_PROPRIETARIO>", "Estado do Proprietário"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CEP_PROPRIETARIO>", "CEP do Proprietário"));
                // The dealer appears both as legal name (Razão Social) and trade name (Fantasia),
                // alongside the shorter "<REVENDA>" token near the top of the block.
                listaTipoVariaveis.Add(new TipoVariaveis("<RAZAO_SOCIAL_REVENDA>", "Razão Social da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<FANTASIA_REVENDA>", "Fantasia da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CNPJ_REVENDA>", "CNPJ da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<TIPO_VIA_REVENDA>", "Tipo da Via do Endereço da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<ENDERECO_REVENDA>", "Endereço da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COMPLEMENTO_REVENDA>", "Complemento do Endereço da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<BAIRRO_REVENDA>", "Bairro da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CIDADE_REVENDA>", "Cidade da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<ESTADO_REVENDA>", "Estado da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CEP_REVENDA>", "CEP da Revenda"));
                // Vehicle data in this block is limited to chassis, model, the two years and
                // colour, each suffixed _VEICULO.
                listaTipoVariaveis.Add(new TipoVariaveis("<CHASSI_VEICULO>", "Chassi do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<MODELO_VEICULO>", "Modelo do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<ANO_MODELO_VEICULO>", "Ano Modelo do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<ANO_FABRICACAO_VEICULO>", "Ano Fabricação do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COR_VEICULO>", "Cor do Veículo"));
            }

            // Service-order type. Descriptions marked "Somente para O.S." apply only to an opened
            // service order, and the date and time tokens cover either opening an order or
            // printing a pre-order. Repeating rows are not numbered slots here but three table
            // groups tagged @1, @2 and @3.
            if (tipo == 'O')
            {
                listaTipoVariaveis.Add(new TipoVariaveis("<DATA_ABERTURA>", "Data de Abertura de O.S. ou Impressão de Pré-O.S."));
                listaTipoVariaveis.Add(new TipoVariaveis("<HORA_ABERTURA>", "Hora de Abertura de O.S. ou Impressão de Pré-O.S."));
                listaTipoVariaveis.Add(new TipoVariaveis("<CONTATO>", "Contato do Atendimento"));
                // Order number, category and category description are marked as service-order
                // only, since a pre-order has no number or category.
                listaTipoVariaveis.Add(new TipoVariaveis("<NRO_OS>", "Número da O.S. Aberta (Somente para O.S.)"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CATEGORIA_OS>", "Categoria da O.S. Aberta (Somente para O.S.)"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DES_CATEGORIA_OS>", "Descrição da Categoria da O.S. Aberta (Somente para O.S.)"));
                // Per its description the service type is one of internal, external, revision or
                // warranty.
                listaTipoVariaveis.Add(new TipoVariaveis("<TIPO_SERVICO_OS>", "Tipo do Serviço da O.S. (Interno/Externo/Revisão/Garantia)"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DATA_AGENDA>", "Data Agendada"));
                listaTipoVariaveis.Add(new TipoVariaveis("<HORA_AGENDA>", "Hora Agendada"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VENDEDOR>", "Nome do Vendedor"));
                listaTipoVariaveis.Add(new TipoVariaveis("<TELEFONE_VENDEDOR>", "Telefone do Vendedor"));
                // Prism number and colour are marked as service-order only, like the breakdown
                // indicator below.
                listaTipoVariaveis.Add(new TipoVariaveis("<NRO_PRISMA>", "Número do Prisma (Somente para O.S.)"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COR_PRISMA>", "Cor do Prisma (Somente para O.S.)"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COR>", "Cor do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DATA_PROMETIDA>", "Data Prometida"));
                listaTipoVariaveis.Add(new TipoVariaveis("<HORA_PROMETIDA>", "Hora Prometida"));
                listaTipoVariaveis.Add(new TipoVariaveis("<INDICADOR_BREAKDOWN>", "Indicador Breakdown (Somente para O.S.)"));
                // The dealer run here includes an address number token and a separate DDD token,
                // which the hyphenated dealer runs of other blocks do not have.
                listaTipoVariaveis.Add(new TipoVariaveis("<RAZAO_SOCIAL_REVENDA>", "Razão Social da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<FANTASIA_REVENDA>", "Fantasia da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<TIPO_VIA_REVENDA>", "Tipo de via da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<ENDERECO_REVENDA>", "Endereço da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<NRO_END_REVENDA>", "Número do Endereço da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COMPLEMENTO_REVENDA>", "Complemento da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CEP_REVENDA>", "CEP da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<BAIRRO_REVENDA>", "Bairro da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CIDADE_REVENDA>", "Cidade da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<UF_REVENDA>", "UF da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CNPJ_REVENDA>", "CNPJ da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<IE_REVENDA>", "Inscrição Estadual da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DDD_REVENDA>", "DDD da Revenda"));
                listaTipoVariaveis.Add(new TipoVariaveis("<TELEFONE_REVENDA>", "Telefone da Revenda"));
                // Client tokens here are paired with a second set ending in _FAT for the billing
                // client, field for field, from code to work e-mail.
                listaTipoVariaveis.Add(new TipoVariaveis("<COD_CLIENTE>", "Código do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<NOME_CLIENTE>", "Nome do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<TIPO_VIA_CLIENTE>", "Tipo de Via do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<ENDERECO_CLIENTE>", "Endereço do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COMPLEMENTO_CLIENTE>", "Complemento do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CEP_CLIENTE>", "CEP do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<BAIRRO_CLIENTE>", "Bairro do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CIDADE_CLIENTE>", "Cidade do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<UF_CLIENTE>", "UF do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CPF_CNPJ_CLIENTE>", "CPF ou CNPJ do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<RG_IE_CLIENTE>", "Identidade ou Inscrição Estadual do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DDD_CLIENTE>", "DDD do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<TELEFONE_CLIENTE>", "Telefone do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DDD_CELULAR_CLIENTE>", "DDD do Celular do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<TELEFONE_CELULAR_CLIENTE>", "Telefone Celular do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DDD_COMERCIAL_CLIENTE>", "DDD Comercial do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<TELEFONE_COMERCIAL_CLIENTE>", "Telefone Comercial do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<EMAIL_CASA_CLIENTE>", "E-mail da Casa do Cliente"));
                listaTipoVariaveis.Add(new TipoVariaveis("<EMAIL_TRABALHO_CLIENTE>", "E-mail do Trabalho do Cliente"));
                // The _FAT run repeats the client run above in the same order with the suffix
                // appended; the two runs are kept parallel only by their listing here.
                listaTipoVariaveis.Add(new TipoVariaveis("<COD_CLIENTE_FAT>", "Código do Cliente de Faturamento"));
                listaTipoVariaveis.Add(new TipoVariaveis("<NOME_CLIENTE_FAT>", "Nome do Cliente de Faturamento"));
                listaTipoVariaveis.Add(new TipoVariaveis("<TIPO_VIA_CLIENTE_FAT>", "Tipo de Via do Cliente de Faturamento"));
                listaTipoVariaveis.Add(new TipoVariaveis("<ENDERECO_CLIENTE_FAT>", "Endereço do Cliente de Faturamento"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COMPLEMENTO_CLIENTE_FAT>", "Complemento do Cliente de Faturamento"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CEP_CLIENTE_FAT>", "CEP do Cliente de Faturamento"));
                listaTipoVariaveis.Add(new TipoVariaveis("<BAIRRO_CLIENTE_FAT>", "Bairro do Cliente de Faturamento"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CIDADE_CLIENTE_FAT>", "Cidade do Cliente de Faturamento"));
                listaTipoVariaveis.Add(new TipoVariaveis("<UF_CLIENTE_FAT>", "UF do Cliente de Faturamento"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CPF_CNPJ_CLIENTE_FAT>", "CPF ou CNPJ do Cliente de Faturamento"));
                listaTipoVariaveis.Add(new TipoVariaveis("<RG_IE_CLIENTE_FAT>", "Identidade ou Inscrição Estadual do Cliente de Faturamento"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DDD_CLIENTE_FAT>", "DDD do Cliente de Faturamento"));
                listaTipoVariaveis.Add(new TipoVariaveis("<TELEFONE_CLIENTE_FAT>", "Telefone do Cliente de Faturamento"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DDD_CELULAR_CLIENTE_FAT>", "DDD do Celular do Cliente de Faturamento"));
                listaTipoVariaveis.Add(new TipoVariaveis("<TELEFONE_CELULAR_CLIENTE_FAT>", "Telefone Celular do Cliente de Faturamento"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DDD_COMERCIAL_CLIENTE_FAT>", "DDD Comercial do Cliente de Faturamento"));
                listaTipoVariaveis.Add(new TipoVariaveis("<TELEFONE_COMERCIAL_CLIENTE_FAT>", "Telefone Comercial do Cliente de Faturamento"));
                listaTipoVariaveis.Add(new TipoVariaveis("<EMAIL_CASA_CLIENTE_FAT>", "E-mail da Casa do Cliente de Faturamento"));
                listaTipoVariaveis.Add(new TipoVariaveis("<EMAIL_TRABALHO_CLIENTE_FAT>", "E-mail do Trabalho do Cliente de Faturamento"));
                // Vehicle tokens here are short and unsuffixed, including engine number, sale
                // date, mileage, fuel type and fuel level.
                listaTipoVariaveis.Add(new TipoVariaveis("<MODELO>", "Modelo do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<PLACA>", "Placa do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<CHASSI>", "Chassi do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<ANO_FABRICACAO>", "Ano de Fabricação"));
                listaTipoVariaveis.Add(new TipoVariaveis("<ANO_MODELO>", "Ano do Modelo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<MOTOR>", "Número do Motor do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DATA_VENDA>", "Data da Venda do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<KM>", "KM do Veículo"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COMBUSTIVEL>", "Tipo de Combustível"));
                listaTipoVariaveis.Add(new TipoVariaveis("<NIVEL_COMBUSTIVEL>", "Nível do Combustível"));
                // The budget tokens give whether it was authorised (yes/no), its number and who
                // authorised it, followed by the contact person and the payment form description.
                listaTipoVariaveis.Add(new TipoVariaveis("<AUTORIZACAO_ORCAMENTO>", "Autorização Sim/Não"));
                listaTipoVariaveis.Add(new TipoVariaveis("<NUMERO_ORCAMENTO>", "Número do Orçameto"));
                listaTipoVariaveis.Add(new TipoVariaveis("<RESPONSAVEL_AUTORIZACAO_ORCAMENTO>", "Responsável pela autorização do Orçamento"));
                listaTipoVariaveis.Add(new TipoVariaveis("<RESPONSAVEL_CONTATO>", "Responsável pelo Contato"));
                listaTipoVariaveis.Add(new TipoVariaveis("<FORMA_PAGAMENTO>", "Descrição Forma de Pagamento"));
                listaTipoVariaveis.Add(new TipoVariaveis("<KM_MEDIA>", "KM Média do Veículo"));
                // The DESP_ tokens form an expense table, per the descriptions, with one token per
                // category from parts to washing and then DESP_TOTAL; all are marked as
                // service-order only.
                listaTipoVariaveis.Add(new TipoVariaveis("<DESP_PECAS>", "Quadro de Despeas - Peças (Somente para O.S.)"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESP_ACESSORIOS>", "Quadro de Despeas - Acessórios (Somente para O.S.)"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESP_COMBUSTIVEIS>", "Quadro de Despeas - Combustíveis (Somente para O.S.)"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESP_LUBRIFICANTES>", "Quadro de Despeas - Lubrificantes (Somente para O.S.)"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESP_OUTROS>", "Quadro de Despeas - Outros (Somente para O.S.)"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESP_REVISAO>", "Quadro de Despeas - Revisão (Somente para O.S.)"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESP_MECANICA>", "Quadro de Despeas - Mecânica (Somente para O.S.)"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESP_CARROCARIA>", "Quadro de Despeas - Carroçaria (Somente para O.S.)"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESP_PINTURA>", "Quadro de Despeas - Pintura (Somente para O.S.)"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESP_SERV_TERCEIROS>", "Quadro de Despeas - Serv. Terceiros (Somente para O.S.)"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESP_LAVAGEM>", "Quadro de Despeas - Lavagem (Somente para O.S.)"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESP_TOTAL>", "Quadro de Despeas - Total (Somente para O.S.)"));
                // Three totals, services, parts and overall, follow the expense table and carry no
                // service-order-only mark, so they apply to pre-orders too by their descriptions.
                listaTipoVariaveis.Add(new TipoVariaveis("<TOTAL_SERVICOS>", "Total dos Serviços"));
                listaTipoVariaveis.Add(new TipoVariaveis("<TOTAL_PECAS>", "Total das Peças"));
                listaTipoVariaveis.Add(new TipoVariaveis("<TOTAL>", "Total Geral"));
                // Scheduling consultant and order observation close the single-value tokens; the
                // observation is marked service-order only.
                listaTipoVariaveis.Add(new TipoVariaveis("<CONSULTOR_AGENDAMENTO>", "Responsável pelo Agendamento"));
                listaTipoVariaveis.Add(new TipoVariaveis("<OBSERVACAO_OS>", "Observação da O.S. (Somente para O.S.)"));
                // This heading tells template authors to place the following tokens in editor
                // tables; the @1, @2 and @3 suffixes tie each token to its table group: requests,
                // services and parts.
                listaTipoVariaveis.Add(new TipoVariaveis("Lista das Solicitações (Utilizar em tabelas do Editor):", null));
                // Requests (@1) carry three fields: number, code and description.
                listaTipoVariaveis.Add(new TipoVariaveis("<NUM_SOLICITACAO_@1>", "Número da Solicitação"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COD_SOLICITACAO_@1>", "Código da Solicitação"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESC_SOLICITACAO_@1>", "Descrição da Solicitação"));
                listaTipoVariaveis.Add(new TipoVariaveis("Lista dos Serviços (Utilizar em tabelas do Editor):", null));
                // Services (@2) carry nine fields, from number and labour code through requisition
                // date and mechanic to time, unit value and value.
                listaTipoVariaveis.Add(new TipoVariaveis("<NUM_SERVICOS_@2>", "Número do Serviço"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COD_MO_SERVICOS_@2>", "Código de Mão-de-obra do Serviço"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESC_SERVICOS_@2>", "Descrição da Mão-de-obra do Serviço"));
                // Requisition date and mechanic code and name are marked service-order only, so a
                // pre-order table row would have only the other six service fields per the
                // descriptions.
                listaTipoVariaveis.Add(new TipoVariaveis("<DATA_REQUISICAO_@2>", "Data de Requisição do Serviço (Somente para O.S.)"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COD_MECANICO_@2>", "Código do Mecânico Requisitado ao Serviço (Somente para O.S.)"));
                listaTipoVariaveis.Add(new TipoVariaveis("<NOME_MECANICO_@2>", "Nome do Mecânico Requisitado ao Serviço (Somente para O.S.)"));
                listaTipoVariaveis.Add(new TipoVariaveis("<TEMPO_SERVICOS_@2>", "Tempo da Mão-de-obra do Serviço"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR_UNIT_SERVICOS_@2>", "Valor Unitário da Mão-de-obra do Serviço"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR_SERVICOS_@2>", "Valor da Mão-de-obra do Serviço"));
                listaTipoVariaveis.Add(new TipoVariaveis("Lista dos Itens de Peças (Utilizar em tabelas do Editor):", null));
                // Parts (@3) carry nine fields in the same shape as services, with quantity in
                // place of time.
                listaTipoVariaveis.Add(new TipoVariaveis("<NUM_PECAS_@3>", "Número do Item de Peça"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COD_PECAS_@3>", "Código do Item de Peça"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DESC_PECAS_@3>", "Descrição do Item de Peça"));
                listaTipoVariaveis.Add(new TipoVariaveis("<DATA_REQUISICAO_@3>", "Data de Requisição da Peça (Somente para O.S.)"));
                listaTipoVariaveis.Add(new TipoVariaveis("<COD_MECANICO_@3>", "Código do Mecânico Requisitado à Peça (Somente para O.S.)"));
                listaTipoVariaveis.Add(new TipoVariaveis("<NOME_MECANICO_@3>", "Nome do Mecânico Requisitado à Peça (Somente para O.S.)"));
                listaTipoVariaveis.Add(new TipoVariaveis("<QTD_PECAS_@3>", "Quantidade do Item de Peça"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR_UNIT_PECAS_@3>", "Valor Unitário do Item de Peça"));
                listaTipoVariaveis.Add(new TipoVariaveis("<VALOR_PECAS_@3>", "Valor do Item de Peça"));
                // The first-sale date is added after the parts group, outside the @ tables, so it
                // is a single value even though it follows the table entries.
                listaTipoVariaveis.Add(new TipoVariaveis("<DATA_PRIMEIRA_VENDA>", "Data da primeira venda do veículo"));
            }

            // Returns the list in insertion order, which is the order callers see; when no block
            // matched it is still the empty list created at the start.
            return listaTipoVariaveis;
        }

        /// <summary>
        /// Loads every template of one company regardless of type, ordered by document number
        /// ascending. The integer is written straight into the SQL text: for Empresa 3 the query
        /// ends "from GER_DOCUMENTO  where EMPRESA = 3 order by DOCUMENTO", the double space coming
        /// from the trailing space of GetSelectString plus the leading space here.
        /// </summary>
        public List<GerDocumentoModel> GetGerDocumento(int Empresa)
        {
            var sqlDocumento = GetSelectString() + @" where EMPRESA = " + Empresa + " order by DOCUMENTO";

            // ObterLista maps each row to GerDocumentoModel through the column aliases of
            // GetSelectString; no parameter object is passed because the company value is already
            // in the text.
            var documentoList = Conexao.GetInstance().ObterLista<GerDocumentoModel>(sqlDocumento);

            // The list is handed back as ObterLista produced it, with no filtering or null check
            // in this method.
            return documentoList;
        }

        /// <summary>
        /// Finds the template of one type for one company. Unlike GetGerDocumento it binds its
        /// values as named parameters, :empresa and :tipo, taken from an anonymous object whose
        /// members get their names from this method's own parameters.
        /// </summary>
        public GerDocumentoModel GetGerDocumentoTipo(int empresa, char tipo)
        {
            // The order by DOCUMENTO hands rows to Obter lowest document number first when a
            // company has several templates of the same type.
            var sqlDocumento = GetSelectString() + @" where EMPRESA = :empresa and TIPO = :tipo order by DOCUMENTO";

            // Goes through DbContext rather than Conexao.GetInstance(), passing the char tipo as a
            // bound value; renaming either method parameter would rename the anonymous member and
            // break its match with the placeholder.
            var documento = DbContext.Obter<GerDocumentoModel>(sqlDocumento, new { empresa, tipo });

            // The single model is returned as Obter produced it; this method does not test it for
            // null, unlike VerificaBanco.
            return documento;
        }

        /// <summary>
        /// Shared by the three readers so that each maps the same nine columns; each alias is
        /// written the same way as the matching :placeholder of PostGerDocumento and
        /// PutGerDocumento, which take their values from GerDocumentoModel, so one naming serves
        /// reading and writing. The string ends in a space so callers can append their where clause
        /// directly.
        /// </summary>
        private static string GetSelectString()
        {
            return @"select 
                         EMPRESA as Empresa,
                         DOCUMENTO as Documento,
                         DESCRICAO as Descricao,
                         TIPO as Tipo,
                         ARQUIVO_ENTRADA as ArquivoEntrada,
                         DIRETORIO_SAIDA as DiretorioSaida,
                         NOME_ARQ_SAIDA as NomeArqSaida,
                         EDITAR_ARQUIVO_SAIDA as EditarArquivoSaida,
                         USA_MICROSOFT_WORD as UsaMicrosoftWord
                      from GER_DOCUMENTO ";
        }

        /// <summary>
        /// Inserts one template row with all nine columns bound by name from the model, including
        /// Empresa and Documento, so the caller supplies the key; VerificaBanco is the method here
        /// that tells whether that key already has a row.
        /// </summary>
        public void PostGerDocumento(GerDocumentoModel model)
        {
            var sql = @"insert into GER_DOCUMENTO
                                    (EMPRESA, DOCUMENTO, DESCRICAO, TIPO, ARQUIVO_ENTRADA, DIRETORIO_SAIDA, NOME_ARQ_SAIDA, EDITAR_ARQUIVO_SAIDA, USA_MICROSOFT_WORD)
                                values
                                    (:Empresa, :Documento, :Descricao, :Tipo, :ArquivoEntrada, :DiretorioSaida, :NomeArqSaida, :EditarArquivoSaida, :UsaMicrosoftWord)";

            // The model itself is the parameter source, so each :Name placeholder above reads the
            // model property of the same name.
            Conexao.GetInstance().Execute(sql, model);
        }

        /// <summary>
        /// Updates the row found by the model's Empresa and the Documento argument, and writes the
        /// model's Documento into the DOCUMENTO column. That lets a call renumber a template: with
        /// argument 5 and model.Documento 7, row 5 of that company becomes row 7. EMPRESA appears
        /// only in the where clause, so it is never changed.
        /// </summary>
        public void PutGerDocumento(GerDocumentoModel model, int Documento)
        {
            // Two Documento values meet in this text: :Documento is bound from the model, while
            // {Documento} is interpolated from the method argument as an integer literal before
            // the SQL reaches Execute.
            var sql = $@"update GER_DOCUMENTO set
                                     DOCUMENTO = :Documento,
                                     DESCRICAO = :Descricao,
                                     TIPO = :Tipo,
                                     ARQUIVO_ENTRADA = :ArquivoEntrada,
                                     DIRETORIO_SAIDA = :DiretorioSaida,
                                     NOME_ARQ_SAIDA = :NomeArqSaida,
                                     EDITAR_ARQUIVO_SAIDA = :EditarArquivoSaida,
                                     USA_MICROSOFT_WORD = :UsaMicrosoftWord
                                where
                                     EMPRESA = :Empresa and
                                     DOCUMENTO = {Documento}";

            // Executes with the model as parameter source for every colon placeholder; the
            // interpolated document number is already part of the text.
            Conexao.GetInstance().Execute(sql, model);
        }

        /// <summary>
        /// Deletes one template by company and document number, both written into the SQL as
        /// integer literals: Empresa 1 and Documento 10 give "EMPRESA = 1 and DOCUMENTO = 10".
        /// </summary>
        public void DeleteGerDocumento(int Empresa, int Documento)
        {
            var sql = $@"delete from GER_DOCUMENTO 
                                where
                                     EMPRESA = {Empresa} and
                                     DOCUMENTO = {Documento}";

            // Runs through ManipulasiData with the finished text and no parameter object, unlike
            // the insert and update, which use Execute with the model.
            Conexao.GetInstance().ManipulasiData(sql);
        }

        /// <summary>
        /// Tells whether a template row exists for the company and document number by loading the
        /// row and testing the result for null.
        /// </summary>
        public bool VerificaBanco(int Empresa, int Documento)
        {
            // Esse select e só pra buscar se existe no banco ao invés de fazer 2 sqls opto por fazer dentro genérico pra reaproveitar
            var sqlDocumento = GetSelectString() + @" where EMPRESA = " + Empresa + " and DOCUMENTO = " + Documento;

            // Both keys are concatenated into the text as integers, as in GetGerDocumento; for 1
            // and 10 the query ends "where EMPRESA = 1 and DOCUMENTO = 10".
            var documento = Conexao.GetInstance().Obter<GerDocumentoModel>(sqlDocumento);

            // Any non-null result counts as existing; the row's contents are not examined, so the
            // answer depends only on whether Obter produced an object.
            if (documento != null)
                return true;

            return false;
        }

        /// <summary>
        /// Builds a picker of templates of one type for the filter's company. indice selects the
        /// type through the switch, the SelRegistro object is configured with two columns, and
        /// execute() runs before it is returned, so the caller receives an object that has already
        /// run its query.
        /// </summary>
        public SelRegistro SelRegistroDocumentos(GerDocumentoSelRegistro pFiltro, int indice)
        {
            // Starts empty and keeps that value when indice matches none of the five cases, since
            // the switch has no default branch.
            string SqlSelRegistro = "";
            // Cases 0 to 4 select types 'V', 'A', 'F', 'R' and 'O'; only case 3 appends an order
            // by DESCRICAO, so the other four leave row order to the database.
            switch (indice)
            {
                case 0:
                    // Every case selects the same two columns, DOCUMENTO then DESCRICAO, which the
                    // Colunas headers below describe in that order.
                    SqlSelRegistro = @" select DOCUMENTO, DESCRICAO
                                from GER_DOCUMENTO
                             where EMPRESA = :Empresa
                               and TIPO = 'V'"; //venda  
                    break;
                case 1:
                    SqlSelRegistro = @" select DOCUMENTO, DESCRICAO
                                from GER_DOCUMENTO
                             where EMPRESA = :Empresa
                               and TIPO = 'A'";  //avaliacao
                    break;
                case 2:
                    SqlSelRegistro = @" select DOCUMENTO, DESCRICAO
                                from GER_DOCUMENTO
                             where EMPRESA = :Empresa
                               and TIPO = 'F'"; //financiamento
                    break;
                case 3:
                    // Type 'R' has no block in GetListTipoVariaveis, so that method returns an
                    // empty token list for templates picked here.
                    SqlSelRegistro = @" select DOCUMENTO, DESCRICAO
                                from GER_DOCUMENTO
                             where EMPRESA = :Empresa
                               and TIPO = 'R'
                             order by DESCRICAO";        //receptivo
                    break;
                case 4:
                    SqlSelRegistro = @" select DOCUMENTO, DESCRICAO
                                from GER_DOCUMENTO
                             where EMPRESA = :Empresa
                               and TIPO = 'O'";       //oficina
                    break;
            }
            // The settings below pair with the query text: two selected columns, two headers, and
            // key and description fields named by header.
            SelRegistro selRegistro = new SelRegistro();
            // fChaveTipoString is set to false here, and the key column DOCUMENTO is the numeric
            // document number.
            selRegistro.fChaveTipoString = false;
            // The key field is named by its header, "Código", the first entry of Colunas and the
            // header of DOCUMENTO.
            selRegistro.fCampoChave = "Código";
            // Field separator "." and record separator "," are the same values used in
            // SelRegistroFormulariosManutencaoOficina.
            selRegistro.fSeparadorCampo = ".";
            selRegistro.fSeparadorRegistro = ",";
            selRegistro.fCommandText = SqlSelRegistro;
            // The anonymous object's member Empresa binds to :Empresa, which every case's query
            // contains; the company comes from the filter rather than a method argument.
            selRegistro.Parameters = new
            {
                Empresa = pFiltro.Empresa
            };
            // Headers are listed in the same order as the selected columns, DOCUMENTO then
            // DESCRICAO.
            selRegistro.Colunas = new string[] { "Código", "Descrição" };
            selRegistro.fIndice = 0;
            // Whether several templates can be chosen, and which are pre-selected, pass through
            // unchanged from the filter.
            selRegistro.fMultiplaEscolha = pFiltro.MultiplaEscolha;
            // The description field is named by the second header, "Descrição", the one paired
            // with DESCRICAO.
            selRegistro.fCampoDescricao = "Descrição";
            selRegistro.fSelecionados = pFiltro.Selecionados;

            // Runs after every setting has been assigned, so the query text and parameters it uses
            // are those set above.
            selRegistro.execute();
            return selRegistro;
        }

        /// <summary>
        /// Returns a new two-entry list on every call, codes 1 and 2, with no database access;
        /// callers may change it without affecting later calls.
        /// </summary>
        public List<FormularioVwModel> ListaFormulariosFixaVW()
        {
            return new List<FormularioVwModel>() {
                new() { Codigo = 1, Formulario = "Formulario Padrão"},
                new() { Codigo = 2, Formulario = "Formulario Padrão VW"}
            };
        }
        /// <summary>
        /// Builds a single-choice picker over a fixed list of options taken from
        /// EnumFormularioOficina instead of a query. Its settings mirror SelRegistroDocumentos,
        /// except that the description header is "Formulário" and multiple choice is fixed to
        /// false; selecionado becomes the pre-selected value.
        /// </summary>
        public SelRegistroListaFixa<SelRegistroListaFixaModel> SelRegistroFormulariosManutencaoOficina(string selecionado)
        {
            // Configured through an object initializer; fCampoChave and fCampoDescricao again name
            // headers from Colunas, "Código" and "Formulário".
            SelRegistroListaFixa<SelRegistroListaFixaModel> SelRegistroModulo = new()
            {
                fChaveTipoString = false,
                fCampoChave = "Código",
                fCampoDescricao = "Formulário",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                Colunas = new string[] { "Código", "Formulário" },
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = selecionado
            };

            // ObterOpcoesSelectDeEnum yields one option per enum choice; ConvertAll copies each
            // option's Valor and Descricao into a SelRegistroListaFixaModel, keeping the order of
            // the options.
            var lista = EnumExtension.ObterOpcoesSelectDeEnum<EnumFormularioOficina>()
                                     .ConvertAll(x => new SelRegistroListaFixaModel()
                                     {
                                         codigo = x.Valor,
                                         descricao = x.Descricao
                                     });

            // The name list "codigo", "descricao" matches the lower-case members set above, and
            // the picker is both the instance called and the argument passed, with the call's
            // result returned as is.
            return SelRegistroModulo.SelRegistroDadosMocados(lista, new List<string> { "codigo", "descricao" }, SelRegistroModulo);
        }
    }
}
