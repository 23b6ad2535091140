/*
 * Reads the server's answer to a purchase check: amount, currency, product, quantity, purchase
 * type and the currency counts granted. String fields fall back to fixed defaults when absent. A
 * receipt, when present, provides the transaction ID and is written to the console.
 */
using System;
using DorvaDex.Data;

    public class VerifyPurchaseResponse : APIResponse
	{
        public VerifyPurchaseResponse()
		{
		}

        public VerifyPurchaseResponse(JSONObject json)
            : base(json)
        {
            // Amount and quantity are kept as the text the server sent; the defaults are "0" for
            // amount and "USD" for currency.
            this.gross_amount = JSONUtils.ToJSONString(json, "expected_gross", "0");
            this.currency_code = JSONUtils.ToJSONString(json, "currency_type", "USD");
            this.product_id = JSONUtils.ToJSONString(json, "product_id", "com.sollenex.mobile.tyrant.t01");
            this.quantity_purchased = JSONUtils.ToJSONString(json, "quantity", "0");
            this.purchase_type = JSONUtils.ToJSONString(json, "purchase_type", "???");
            // hc reads the same "quantity" key as quantity_purchased, but as an integer.
            hc = JSONUtils.ToJSONInt(json, "quantity");
            sc = JSONUtils.ToJSONInt(json, "sc");
            sc2 = JSONUtils.ToJSONInt(json, "sc2");            

            // transaction_id stays unset unless "receipt_json" is present; when it is, it takes
            // the receipt's base string, and both that and the whole receipt are logged.
            if (json.HasField("receipt_json"))
            {
                JSONObject receipt = json.GetField("receipt_json");
                transaction_id = receipt.baseString;
                Console.WriteLine("Has receipt_json: " + transaction_id);
                Console.WriteLine("receipt_json object tostring: " + receipt.ToString());                
            }
        }

		public string gross_amount { get; set; }
		public string currency_code { get; set; }
		public string product_id { get; set; }
		public string quantity_purchased { get; set; }
		public string transaction_id { get; set; }
		public string purchase_type { get; set; }
        public int hc { get; set; }
        public int sc { get; set; }
        public int sc2 { get; set; }
}
