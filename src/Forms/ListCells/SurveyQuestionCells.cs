/*
 * Builds a list row for one SurveyQuestionItem: the question, its formatted answer and its reason
 * are stacked top to bottom, and each label is bound to a property of the cell's binding context.
 * The stack sits in a white horizontal container with 10-unit top and left padding. That container
 * sits in an outer one with 5-unit padding all round, which becomes the cell's View.
 */
using Xamarin.Forms;
using DraveTo.Forms.CustomControls;
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Infras;
using DraveTo.Core;
using DraveTo.Forms.Helpers;

namespace DraveTo.Forms.ListCells
{
    class SurveyQuestionCells : ViewCell
    {
        public SurveyQuestionCells()
        {
            var PrimaryLabelQuestion = new CalrarelLabel(NamedSize.Small, "", false, false, true, Align.Left)
            {
                LineBreakMode = LineBreakMode.WordWrap,
                VerticalOptions = LayoutOptions.StartAndExpand,
            };

            // The generic SetBinding takes a property expression, so the binding path is Question
            // on whatever SurveyQuestionItem the list sets as binding context; the two labels
            // below bind FormatedAnswer and Reason the same way.
            PrimaryLabelQuestion.SetBinding<SurveyQuestionItem>(Label.TextProperty, vm => vm.Question);

            var PrimaryLabelAnswer = new CalrarelLabel(NamedSize.Micro, "", false, false, false, Align.Left)
            {
                HorizontalOptions = LayoutOptions.Start,
                TextColor = BrareMexColor.ThemeDarkColor.ToFormsColor()
            };

            PrimaryLabelAnswer.SetBinding<SurveyQuestionItem>(Label.TextProperty, vm => vm.FormatedAnswer);

            // Aligned to the end of the stack, unlike the answer label above it, so the reason
            // text sits at the right edge of the row.
            var PrimaryLabelReason = new CalrarelLabel(NamedSize.Micro, "", false, false, false, Align.Left)
            {
                HorizontalOptions = LayoutOptions.End,
                TextColor = BrareMexColor.ThemeDarkColor.ToFormsColor()
            };

            PrimaryLabelReason.SetBinding<SurveyQuestionItem>(Label.TextProperty, vm => vm.Reason);


            var leftPrimaryStackInner = new CalrarelVerticalStackContent(PrimaryLabelQuestion, PrimaryLabelAnswer, PrimaryLabelReason)
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 0, 3, 0),
                Spacing = 5,
            };


            var containerStringContent = new CalrarelHorizontalStackContent(leftPrimaryStackInner)
            {
                Padding = new Thickness(10d, 10d, 3d, 3d),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = BrareMexColor.White.ToFormsColor()
            };

            var cardViewContentInnerContent = new CalrarelHorizontalStackContent(containerStringContent)
            {
                Padding = new Thickness(5d),
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };

            View = cardViewContentInnerContent;
            // View is the same object as cardViewContentInnerContent, so this replaces the White
            // set in its initializer with Color.Default; only the inner container keeps an
            // explicit white background.
            View.BackgroundColor = Color.Default;
        }

    }



}
