/*
 * Unit tests of the flash movie field type that need no web server: the rendering control from
 * both constructors, the round trip between the stored ";#" text and the three sub-values, the
 * error when the template's text boxes are absent, and finding the web application from a feature
 * at each scope.
 */
using System;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.WebControls;
using RaldeNo.SharePoint.WebControls;
using Xunit;

namespace RaldeNo.SharePoint.Tests
{
    public class FieldTests
    {
        [Fact]
        public void BothConstructorsGiveTheFlashMovieRenderingControl()
        {
            // The three-argument constructor takes a type name and a display name, and the
            // two-argument one takes only a field name; both are expected to give a
            // FlashMovieField.
            Assert.IsType<FlashMovieField>(new SPFieldFlashMovie(new SPFieldCollection(), "FlashMovie", "Movie").FieldRenderingControl);
            Assert.IsType<FlashMovieField>(new SPFieldFlashMovie(new SPFieldCollection(), "Movie").FieldRenderingControl);
        }

        [Fact]
        public void StoredTextGivesUrlWidthAndHeightAndBack()
        {
            SPFieldFlashMovie field = new SPFieldFlashMovie(new SPFieldCollection(), "Movie");
            // The stored text splits on ";#" into url, width and height, in that order, so the
            // test expects "/movies/a.swf", "640" and "480", with the sizes kept as strings.
            SPFieldFlashMovieValue value = (SPFieldFlashMovieValue)field.GetFieldValue(";#/movies/a.swf;#640;#480;#");
            Assert.Equal("/movies/a.swf", value.Url);
            Assert.Equal("640", value.Width);
            Assert.Equal("480", value.Height);
            // Null and empty stored text are both expected to give no value at all, not an empty
            // one.
            Assert.Null(field.GetFieldValue(null));
            Assert.Null(field.GetFieldValue(""));

            SPFieldFlashMovieValue built = new SPFieldFlashMovieValue { Url = "/movies/b.swf", Width = "320", Height = "240" };
            Assert.Equal(";#/movies/b.swf;#320;#240;#", built.ToString());
        }

        [Fact]
        public void TemplateWithoutTheTextBoxesThrowsNamingTheMissingOne()
        {
            SPFieldFlashMovie field = new SPFieldFlashMovie(new SPFieldCollection(), "Movie");
            // Without a Page, FindRenderingTemplate returns null, so no template fills the
            // container; the test expects reading Value to throw an ArgumentException that names
            // UrlTextBox.
            FlashMovieField control = new FlashMovieField { Field = field, ControlMode = SPControlMode.New };
            ArgumentException error = Assert.Throws<ArgumentException>(() => control.Value);
            Assert.Contains("UrlTextBox", error.Message);
        }

        [Fact]
        public void WebApplicationOfEachFeatureScope()
        {
            SPWebApplication webApplication = new SPWebApplication();
            SPSite site = new SPSite { WebApplication = webApplication };
            // A web reaches its web application through Site, a site through WebApplication, and a
            // web application is returned as itself; any other parent is expected to give null.
            Assert.Same(webApplication, Utility.GetWebApplication(Properties(new SPWeb { Site = site })));
            Assert.Same(webApplication, Utility.GetWebApplication(Properties(site)));
            Assert.Same(webApplication, Utility.GetWebApplication(Properties(webApplication)));
            Assert.Null(Utility.GetWebApplication(Properties(new object())));
        }

        /// <summary>
        /// Wraps the given scope object as the parent of a feature, as a receiver would get it on
        /// activation.
        /// </summary>
        private static SPFeatureReceiverProperties Properties(object parent)
        {
            return new SPFeatureReceiverProperties { Feature = new SPFeature { Parent = parent } };
        }
    }
}
