/*
 * Implements a price panel with an invoice form. SetInfo shows a formatted total and stores the
 * chosen key/value pairs. ShowInvoiceMenu opens the form, prefilled with the default e-mail when
 * one is known. ClickInvoce emits the invoice with the typed e-mail through InvoiceAsObservable.
 */
using System;
using System.Collections.Generic;
using Domain.Entities;
using TMPro;
using UnityEngine;
using UniRx;

namespace UiKit.Shadow
{
    public class ShadowPrice : MonoBehaviour
    {
        [SerializeField] private GameObject priceObj;
        [SerializeField] private TextMeshProUGUI priceText;
        
        [SerializeField] private GameObject invoiceMenu;
        [SerializeField] private TMP_InputField email;
        
        private readonly Subject<ShadowInvoice> invoiceSubject = new();
        /// <summary>
        /// One invoice object is reused and emitted every time, so later SetInfo calls and clicks
        /// change the same instance that subscribers received.
        /// </summary>
        private readonly ShadowInvoice invoice = new();
        private string defaultEmail;

        public IObservable<ShadowInvoice> InvoiceAsObservable()
        {
            return invoiceSubject;
        }
        
        public void Hide()
        {
            priceObj.SetActive(false);
            HideInvoiceMenu();
        }
        
        public void SetDefaultEmail(string email)
        {
            defaultEmail = email;
        }
        
        public void SetInfo(int price, Dictionary<string, string> choices, string totalFormat)
        {
            priceObj.SetActive(true);
            HideInvoiceMenu();
            // totalFormat takes the price as argument 0; with "Total: {0}" and 120 the text reads
            // Total: 120.
            priceText.text = string.Format(totalFormat, price);
            invoice.choices = choices;
        }
        
        public void ShowInvoiceMenu()
        {
            if (!string.IsNullOrEmpty(defaultEmail))
            {
                email.text = defaultEmail;
            }
            invoiceMenu.SetActive(true);
        }
        
        public void HideInvoiceMenu()
        {
            invoiceMenu.SetActive(false);
        }
        
        public void ClickInvoce()
        {
            invoice.email = email.text;
            invoiceSubject.OnNext(invoice);
        }
    }
}
