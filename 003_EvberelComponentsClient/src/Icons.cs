/*
 * Stores icon artwork as SVG markup fragments in public string constants, with no methods, no
 * state and no required call order. Each value holds only the child elements of an icon (path,
 * circle, g, defs), and none carries its own svg element, size or viewBox. The code that renders a
 * value must therefore wrap it in an svg element whose viewBox matches the coordinate range that
 * value uses. Every value except AgeRange paints at least partly with currentColor, so it takes
 * the CSS text color of its surroundings. Because the members are const, the compiler copies each
 * value into every assembly that references it, so an edited value reaches only callers that are
 * rebuilt.
 */
namespace Evberel.Components.Client
{
    /// <summary>
    /// Icons to be used in the Evberel application
    /// </summary>
    public class Icons
    {
        /// <summary>
        /// Written as a verbatim string, where each doubled quote stands for one quote character in
        /// the value, so the markup keeps ordinary quoted XML attributes. It is one filled path in
        /// currentColor whose coordinates stay roughly inside 0 to 24, the range most constants
        /// here share.
        /// </summary>
        public const string AfterPay = @"<path fill=""currentColor"" d=""M22.315 4.87 18.98 2.96l-3.383-1.937c-2.236-1.282-5.03.328-5.03 2.91v.434c0 .241.124.463.337.579l1.57.896a.65.65 0 0 0 .974-.569V4.243c0-.51.55-.829.993-.578l3.084 1.773 3.074 1.764a.66.66 0 0 1 0 1.147l-3.074 1.763-3.084 1.774a.665.665 0 0 1-.993-.579v-.51c0-2.583-2.795-4.202-5.031-2.911L5.044 9.833 1.709 11.74c-2.245 1.292-2.245 4.54 0 5.83l3.335 1.91 3.383 1.936c2.236 1.282 5.03-.327 5.030-2.91v-.434a.653.653 0 0 0-.337-.578l-1.57-.896a.65.65 0 0 0-.974.568v1.031c0 .511-.55.83-.993.579L6.5 17.003 3.425 15.24a.66.66 0 0 1 0-1.147l3.074-1.764 3.084-1.773a.665.665 0 0 1 .993.578v.51c0 2.584 2.795 4.203 5.03 2.911l3.384-1.937 3.334-1.908c2.236-1.301 2.236-4.55-.01-5.84Z""/>";
        /// <summary>
        /// A single path filled with currentColor and no fill-rule attribute, so the default
        /// nonzero rule decides which overlapping subpaths are left unpainted; changing the
        /// direction a subpath is drawn can change that result.
        /// </summary>
        public const string AlertCircleEmpty = @"<path fill=""currentColor"" d=""M11 15h2v2h-2v-2Zm0-8h2v6h-2V7Zm1-5C6.47 2 2 6.5 2 12A10 10 0 1 0 12 2Zm0 18a8 8 0 1 1 0-16 8 8 0 0 1 0 16Z""/>";
        /// <summary>
        /// Sets no fill and no stroke, so its color is whatever fill the enclosing element passes
        /// down (black by SVG default), not currentColor. Its coordinates run into the hundreds,
        /// with x from 0 to 960 and y in the several hundreds, rather than 0 to 24. It only frames
        /// correctly inside a viewBox sized to that range.
        /// </summary>
        public const string AgeRange = @"<path d=""M0 816v-53q0-38.567 41.5-62.784Q83 676 150.376 676q12.165 0 23.395.5Q185 677 196 678.652q-8 17.348-12 35.165T180 751v65H0Zm240 0v-65q0-32 17.5-58.5T307 646q32-20 76.5-30t96.5-10q53 0 97.5 10t76.5 30q32 20 49 46.5t17 58.5v65H240Zm540 0v-65q0-19.861-3.5-37.431Q773 696 765 678.727q11-1.727 22.171-2.227 11.172-.5 22.829-.5 67.5 0 108.75 23.768T960 763v53H780Zm-480-60h360v-6q0-37-50.5-60.5T480 666q-79 0-129.5 23.5T300 751v5ZM149.567 646Q121 646 100.5 625.438 80 604.875 80 576q0-29 20.562-49.5Q121.125 506 150 506q29 0 49.5 20.5t20.5 49.933Q220 605 199.5 625.5T149.567 646Zm660 0Q781 646 760.5 625.438 740 604.875 740 576q0-29 20.562-49.5Q781.125 506 810 506q29 0 49.5 20.5t20.5 49.933Q880 605 859.5 625.5T809.567 646ZM480 576q-50 0-85-35t-35-85q0-51 35-85.5t85-34.5q51 0 85.5 34.5T600 456q0 50-34.5 85T480 576Zm.351-60Q506 516 523 498.649t17-43Q540 430 522.851 413t-42.5-17Q455 396 437.5 413.149t-17.5 42.5Q420 481 437.351 498.5t43 17.5ZM480 756Zm0-300Z""/>";
        /// <summary>
        /// The first path covers a 24 by 24 square with fill none and sets no stroke of its own, so
        /// it paints nothing unless a stroke is inherited. The visible part is the second path,
        /// drawn only as a 1.5-unit stroke in currentColor with round caps and joins.
        /// </summary>
        public const string Arrow = @"<path fill=""none"" d=""M0 0h24v24H0z""/><path stroke=""currentColor"" stroke-linecap=""round"" stroke-linejoin=""round"" stroke-width=""1.5"" d=""M23 12H1m17 5 5-5-5-5""/>";
        /// <summary>
        /// The literal starts on the next source line and includes two leading spaces in the value.
        /// Whitespace before the path element has no effect on how SVG renders it.
        /// </summary>
        public const string ArrowDown =
            @"  <path fill=""currentColor"" d=""M7.03 13.92h4V5l2.01-.03v8.95h3.99l-5 5-5-5Z""/>";
        /// <summary>
        /// One closed path filled with currentColor. ArrowRight below follows the same single-path
        /// pattern, so both recolor with the surrounding text.
        /// </summary>
        public const string ArrowLeft = @"<path fill=""currentColor"" d=""M16.88 5.88 15 4l-8 8 8 8 1.88-1.88L10.773 12l6.107-6.12Z""/>";
        /// <summary>
        /// Like ArrowLeft, a single filled path that closes with Z. Its fill follows currentColor.
        /// </summary>
        public const string ArrowRight = @"<path fill=""currentColor"" d=""M7 18.12 8.88 20l8-8-8-8L7 5.88 13.107 12 7 18.12Z""/>";
        /// <summary>
        /// Kept on one line, unlike ArrowDown, so its value has no leading spaces. It is one filled
        /// path in currentColor in the 0 to 24 range.
        /// </summary>
        public const string ArrowUp = @"<path fill=""currentColor"" d=""M7.03 9.97h4v8.92l2.01.03V9.97h3.99l-5-5-5 5Z""/>";
        /// <summary>
        /// Spans several source lines, and a verbatim string keeps those line breaks and
        /// indentation in the value. The group's clip-path refers by id to the clipPath in the defs
        /// block at the end. The id in url(#a) and the clipPath id must therefore be changed
        /// together, or the group is drawn unclipped. The clip region is the full 24-unit square,
        /// M0 0h24v24H0z.
        /// </summary>
        public const string Attribution = @"  <g clip-path=""url(#a)"">
    <path fill=""currentColor"" d=""M12 8.5c-.91 0-2.75.46-2.75 1.38v4.62h1.5V19h2.5v-4.5h1.5V9.88c0-.91-1.84-1.38-2.75-1.38Z""/>
    <path fill=""currentColor"" d=""M12 2C6.47 2 2 6.47 2 12s4.47 10 10 10 10-4.48 10-10S17.52 2 12 2Zm0 18c-4.42 0-8-3.58-8-8s3.58-8 8-8 8 3.58 8 8-3.58 8-8 8Z""/>
    <path fill=""currentColor"" d=""M12 8a1.5 1.5 0 1 0 0-3 1.5 1.5 0 0 0 0 3Z""/>
  </g>
  <defs>
    <clipPath id=""a"">
      <path fill=""currentColor"" d=""M0 0h24v24H0z""/>
    </clipPath>
  </defs>";
        /// <summary>
        /// Drawn only with a stroke in currentColor, with no fill attribute, so any fill comes from
        /// what the enclosing element passes down. No stroke-width is set here either, so the width
        /// is inherited as well (1 by SVG default).
        /// </summary>
        public const string Bus = @"<path stroke=""currentColor"" stroke-linecap=""round"" stroke-linejoin=""round"" d=""M21 18.514c0 1.145-.895 2.073-2 2.073s-2-.928-2-2.073m4 0c0-1.145-.895-2.074-2-2.074s-2 .929-2 2.074m4 0h3m-7 0H6.5m0 0c0 1.145-.895 2.073-2 2.073s-2-.928-2-2.073m4 0c0-1.145-.895-2.074-2-2.074s-2 .929-2 2.074m0 0H2c-.552 0-1-.464-1-1.037V5.037C1 4.464 1.448 4 2 4h18c.552 0 1 .464 1 1.037v7.257m0 0h1c.552 0 1 .464 1 1.036v5.184m-2-6.22h-2c-.552 0-1-.464-1-1.037v-3.11c0-.573.448-1.037 1-1.037h2m-10.002 4.147h3.5a.51.51 0 0 0 .5-.518V8.146c0-.573-.448-1.037-1-1.037h-3m0 4.147V7.11m0 4.147h-4V7.11h4m12.001 7.257H1m6-3.11H3.5a.51.51 0 0 1-.5-.518V8.146c0-.573.448-1.037 1-1.037h3v4.147Z""/>";
        /// <summary>
        /// Two stroked paths, each 1.5 units wide with round caps and joins. The clip-rule on the
        /// first path only matters when a path sits inside a clipPath, which this one does not. The
        /// value spans two source lines, so it contains a line break.
        /// </summary>
        public const string Calendar = @"<path stroke=""currentColor"" stroke-linecap=""round"" stroke-linejoin=""round"" stroke-width=""1.5"" d=""M2.79 6.746a1.5 1.5 0 0 1 1.5-1.5h15.42a1.5 1.5 0 0 1 1.5 1.5v12.963a1.5 1.5 0 0 1-1.5 1.5H4.29a1.5 1.5 0 0 1-1.5-1.5V6.746Z"" clip-rule=""evenodd""/>
  <path stroke=""currentColor"" stroke-linecap=""round"" stroke-linejoin=""round"" stroke-width=""1.5"" d=""M2.79 10.158h18.42M7.702 7.088V2.79m8.596 4.298V2.79M6.781 13.227a.307.307 0 1 0 0 .614.307.307 0 0 0 0-.614m0 4.298a.307.307 0 1 0 0 .614.307.307 0 0 0 0-.614M12 13.227a.307.307 0 1 0 0 .615.307.307 0 0 0 0-.615m0 4.298a.307.307 0 1 0 0 .614.307.307 0 0 0 0-.614m5.219-4.298a.307.307 0 1 0 0 .614.307.307 0 0 0 0-.614m0 4.298a.307.307 0 1 0 0 .614.307.307 0 0 0 0-.614""/>";
        /// <summary>
        /// Split across two source lines with leading spaces inside the literal, which do not
        /// affect rendering. It is one filled path in currentColor.
        /// </summary>
        public const string CalendarEdit =
            @"  <path fill=""currentColor"" d=""M19 3h-1V1h-2v2H8V1H6v2H5a2 2 0 0 0-2 2v14a2 2 0 0 0 2 2h5v-2H5V8h14v1h2V5a2 2 0 0 0-2-2Zm2.7 10.35-1 1-2.05-2 1-1c.2-.21.54-.22.77 0l1.28 1.28c.19.2.19.52 0 .72ZM12 18.94l6.07-6.06 2.05 2L14.06 21H12v-2.06Z""/>";
        /// <summary>
        /// One filled path in currentColor that is built from several subpaths. Which areas stay
        /// empty depends on the default nonzero fill rule.
        /// </summary>
        public const string CalendarReschedule = @"<path fill=""currentColor"" d=""M15 13h1.5v2.82l2.44 1.41-.75 1.3L15 16.69V13Zm4-5H5v11h4.67c-.43-.91-.67-1.93-.67-3a7 7 0 0 1 7-7c1.07 0 2.09.24 3 .67V8ZM5 21a2 2 0 0 1-2-2V5c0-1.11.89-2 2-2h1V1h2v2h8V1h2v2h1a2 2 0 0 1 2 2v6.1c1.24 1.26 2 2.99 2 4.9a7 7 0 0 1-7 7c-1.91 0-3.64-.76-4.9-2H5Zm11-9.850a4.85 4.85 0 1 0 0 9.7 4.85 4.85 0 0 0 0-9.7Z""/>";
        /// <summary>
        /// Drawn only as a stroke, 1.3 units wide, a width no other stroked constant here uses.
        /// There is no fill attribute, so fill is inherited from the enclosing element.
        /// </summary>
        public const string Cart = @"<path stroke=""currentColor"" stroke-linecap=""round"" stroke-linejoin=""round"" stroke-width=""1.3"" d=""M4.143 4.193H23l-2.357 10.376H6.5m14.143 3.193H7.286L3.357 1H1m18.5 22c.828 0 1.5-.703 1.5-1.571s-.672-1.572-1.5-1.572-1.5.704-1.5 1.572c0 .868.672 1.571 1.5 1.571Zm-11 0c.828 0 1.5-.703 1.5-1.571s-.672-1.572-1.5-1.572S7 20.561 7 21.43c0 .867.672 1.57 1.5 1.57Z""/>";
        /// <summary>
        /// Uses fill-rule evenodd, so a region is painted when a ray from it crosses the outline an
        /// odd number of times, whatever the drawing direction. Its coordinates lie in the 24-unit
        /// range, from about 2.47 to 21.53.
        /// </summary>
        public const string ChevronDown = @"<path fill=""currentColor"" fill-rule=""evenodd"" d=""M2.469 6.969a.75.75 0 0 1 1.062 0L12 15.439l8.469-8.47a.75.75 0 1 1 1.062 1.062l-9 9a.75.75 0 0 1-1.062 0l-9-9a.75.75 0 0 1 0-1.062Z"" clip-rule=""evenodd""/>";
        /// <summary>
        /// Keeps its coordinates inside a 16-unit square, with x from about 4.65 to 11.35 and y
        /// from about 1.65 to 14.35. ChevronDown and ChevronUp use the 24-unit range instead, so
        /// one shared viewBox draws the two pairs at different sizes.
        /// </summary>
        public const string ChevronLeft = @"<path fill=""currentColor"" fill-rule=""evenodd"" d=""M11.354 1.646a.5.5 0 0 1 0 .708L5.707 8l5.647 5.646a.5.5 0 0 1-.708.708l-6-6a.5.5 0 0 1 0-.708l6-6a.5.5 0 0 1 .708 0z""/>";
        /// <summary>
        /// Its x coordinates are ChevronLeft's subtracted from 16, a mirror across x = 8. For
        /// example, 11.354 in ChevronLeft becomes 4.646 here. It ends with a lowercase z, as
        /// ChevronLeft does.
        /// </summary>
        public const string ChevronRight = @"<path fill=""currentColor"" fill-rule=""evenodd"" d=""M4.646 1.646a.5.5 0 0 1 .708 0l6 6a.5.5 0 0 1 0 .708l-6 6a.5.5 0 0 1-.708-.708L10.293 8 4.646 2.354a.5.5 0 0 1 0-.708z""/>";
        /// <summary>
        /// Is ChevronDown turned half a turn about (12, 12): each point (x, y) becomes (24 - x, 24
        /// - y). For example, the start point 2.469, 6.969 becomes 21.531, 17.031, and the tip at
        /// 12, 15.439 becomes 12, 8.561.
        /// </summary>
        public const string ChevronUp = @"<path fill=""currentColor"" fill-rule=""evenodd"" d=""M21.531 17.031a.751.751 0 0 1-1.062 0L12 8.561l-8.469 8.47a.752.752 0 0 1-1.282-.531.751.751 0 0 1 .22-.531l9-9a.75.75 0 0 1 1.062 0l9 9a.75.75 0 0 1 0 1.062Z"" clip-rule=""evenodd""/>";
        /// <summary>
        /// The first path is character for character the same as CircleEmpty. The second path has
        /// no closing Z, but a filled path is closed implicitly when it is painted, so it still
        /// fills.
        /// </summary>
        public const string CircleCheck = @"<path fill=""currentColor"" d=""M12 20.8a8.8 8.8 0 1 1 0-17.6 8.8 8.8 0 0 1 0 17.6ZM12 1a11 11 0 1 0 0 22 11 11 0 0 0 0-22Z""/>
  <path fill=""currentColor"" d=""M10.929 15 7 11.641l1.108-.954 2.82 2.412L16.893 8 18 8.954""/>";
        /// <summary>
        /// The first path holds both the check outline and the disc in currentColor. The second
        /// path repeats the check with fill #fff, a fixed white that ignores currentColor, so that
        /// mark stays white whatever color the disc takes.
        /// </summary>
        public const string CircleCheckFilled = @"<path fill=""currentColor"" d=""m10 17-5-5 1.41-1.42L10 14.17l7.59-7.59L19 8m-7-6a10 10 0 1 0 0 20 10 10 0 0 0 0-20Z""/>
  <path fill=""#fff"" d=""m10 17-5-5 1.41-1.42L10 14.17l7.59-7.59L19 8""/>";
        /// <summary>
        /// Identical to the first path of CircleCheck, so editing one without the other makes the
        /// empty and checked circles stop matching.
        /// </summary>
        public const string CircleEmpty = @"<path fill=""currentColor"" d=""M12 20.8a8.8 8.8 0 1 1 0-17.6 8.8 8.8 0 0 1 0 17.6ZM12 1a11 11 0 1 0 0 22 11 11 0 0 0 0-22Z""/>";
        /// <summary>
        /// One path filled with currentColor and made of many subpaths. The default nonzero fill
        /// rule decides which enclosed areas are painted.
        /// </summary>
        public const string Clippy = @"<path fill=""currentColor"" d=""M15 15.5a2.5 2.5 0 0 1-5 0v-1.75a.75.75 0 1 1 1.5 0v1.75a1 1 0 1 0 2 0v-3.61c-.87-.28-1.5-1.02-1.5-1.89 0-1.1 1-2 2.25-2s2.25.9 2.25 2c0 .87-.63 1.61-1.5 1.89v3.61ZM8.25 8c1.25 0 2.25.9 2.25 2 0 .87-.63 1.61-1.5 1.89v5.36a3.25 3.25 0 1 0 6.5 0v-3.5a.75.75 0 1 1 1.5 0v3.5a4.75 4.75 0 0 1-9.5 0v-5.36C6.63 11.61 6 10.87 6 10c0-1.1 1-2 2.25-2Zm1.81-1.87-.43 1.46c-.41-.22-.88-.34-1.38-.34-.91 0-1.72.4-2.22 1.02l-1.2-.9C5.46 6.57 6.41 6 7.5 5.81v-.06a3.75 3.75 0 1 1 7.5 0v.06c1.09.19 2.04.76 2.67 1.56l-1.2.9c-.5-.62-1.31-1.02-2.22-1.02-.5 0-.97.12-1.38.34l-.43-1.46c.33-.13.69-.26 1.06-.32v-.06c0-1.25-1-2.25-2.25-2.25S9 4.5 9 5.75v.06c.37.06.73.19 1.06.32Zm4.19 3.12c-.55 0-1 .34-1 .75s.45.75 1 .75 1-.34 1-.75-.45-.75-1-.75Zm-6 0c-.55 0-1 .34-1 .75s.45.75 1 .75 1-.34 1-.75-.45-.75-1-.75Z""/>";
        /// <summary>
        /// Uses a circle element with center (12, 12.25) and radius 9.25, so its outline spans x
        /// 2.75 to 21.25 and y 3 to 21.5. It has a 1.5-unit stroke and no fill attribute, so its
        /// interior takes any inherited fill. The second path is painted afterwards, on top.
        /// </summary>
        public const string Clock = @"<circle cx=""12"" cy=""12.25"" r=""9.25"" stroke=""currentColor"" stroke-width=""1.5""/>
  <path stroke=""currentColor"" stroke-linecap=""round"" stroke-width=""1.5"" d=""M12 7.25v5m4.33 2.5L12 12.25""/>";
        /// <summary>
        /// Its extent is about 22.9 units wide and 19 high, from x 0.028 and y 0, so the artwork is
        /// not square. There is a space before the closing /&gt;, which XML allows.
        /// </summary>
        public const string CreditCard = @"<path fill=""currentColor"" d=""M22.096 0H.845C.393 0 .028.386.028.864v4.318h22.885V.864c0-.478-.365-.864-.817-.864ZM.028 18.136c0 .478.365.864.817.864h21.25c.453 0 .818-.386.818-.864V7.556H.028v10.58Zm14.788-4.965c0-.12.092-.216.205-.216h4.214c.112 0 .204.097.204.216v1.943a.21.21 0 0 1-.204.215H15.02a.21.21 0 0 1-.205-.215V13.17Z"" />";
        /// <summary>
        /// The literal starts with two spaces, which do not affect rendering. It is one filled path
        /// in currentColor ending in Z.
        /// </summary>
        public const string Danger = @"  <path fill=""currentColor"" d=""M12.91 14.632h-1.82V9.368h1.82m0 9.474h-1.82v-2.105h1.82M2 22h20L12 2 2 22Z""/>";
        /// <summary>
        /// One filled path in currentColor whose subpaths start with separate M and m commands. It
        /// differs from DocumentRemove and DocumentChecked, which share a longer outline with each
        /// other.
        /// </summary>
        public const string Document = @"<path fill=""currentColor"" d=""M6 2a2 2 0 0 0-2 2v16a2 2 0 0 0 2 2h12a2 2 0 0 0 2-2V8l-6-6H6Zm0 2h7v5h5v11H6V4Zm2 8v2h8v-2H8Zm0 4v2h5v-2H8Z""/>";
        /// <summary>
        /// From M6 2 onward its path text is identical to DocumentChecked. Only the leading subpath
        /// differs, so changes to the shared outline must be copied to both to keep them alike.
        /// </summary>
        public const string DocumentRemove = @"<path fill=""currentColor"" d=""M22.54 21.12 20.41 19l2.13-2.12-1.42-1.42L19 17.59l-2.12-2.13-1.42 1.42L17.59 19l-2.13 2.12 1.42 1.42L19 20.41l2.12 2.13M6 2a2 2 0 0 0-2 2v16c0 1.11.89 2 2 2h7.81c-.36-.62-.61-1.3-.73-2H6V4h7v5h5v4.08c.33-.05.67-.08 1-.08.34 0 .67.03 1 .08V8l-6-6M8 12v2h8v-2m-8 4v2h5v-2H8Z""/>";
        /// <summary>
        /// Shares everything from M6 2 onward with DocumentRemove. Only the first subpath, before
        /// that point, is specific to this constant.
        /// </summary>
        public const string DocumentChecked = @"<path fill=""currentColor"" d=""m23.5 17-5 5-3.5-3.5 1.5-1.5 2 2 3.5-3.5 1.5 1.5ZM6 2a2 2 0 0 0-2 2v16c0 1.11.89 2 2 2h7.81c-.36-.62-.61-1.3-.73-2H6V4h7v5h5v4.08c.33-.05.67-.08 1-.08.34 0 .67.03 1 .08V8l-6-6M8 12v2h8v-2m-8 4v2h5v-2H8Z""/>";
        /// <summary>
        /// A single filled path whose control points reach just below zero (-.002 and -.003). A
        /// viewBox starting exactly at 0 trims a sliver far thinner than one unit.
        /// </summary>
        public const string Facebook = @"<path fill=""currentColor"" d=""M24 12.073C24 5.404 18.627-.002 12-.002 5.37 0-.003 5.404-.003 12.075c0 6.025 4.389 11.02 10.125 11.926v-8.437H7.077v-3.49h3.048V9.413c0-3.025 1.792-4.696 4.533-4.696 1.314 0 2.686.235 2.686.235v2.97h-1.513c-1.49 0-1.955.932-1.955 1.887v2.265h3.327l-.53 3.49h-2.798V24C19.61 23.094 24 18.099 24 12.073Z""/>";
        /// <summary>
        /// One filled path in currentColor with several subpaths. It stays inside x 1 to 23 and y 7
        /// to 17.
        /// </summary>
        public const string Infinity = @"<path fill=""currentColor"" d=""M18.05 7C20.782 7 23 9.212 23 12c0 2.75-2.218 4.99-4.95 4.99-1.33 0-2.567-.52-3.502-1.458L12 13.245l-2.594 2.333A4.852 4.852 0 0 1 5.95 17C3.218 17 1 14.75 1 12s2.218-5 4.95-5c1.32 0 2.567.52 3.502 1.468L12 10.755l2.594-2.333A4.852 4.852 0 0 1 18.05 7Zm-9.9 7.221L10.625 12 8.187 9.816c-.624-.632-1.403-.957-2.237-.957-1.714 0-3.117 1.403-3.117 3.141s1.403 3.141 3.117 3.141c.834 0 1.613-.325 2.2-.92Zm7.7-4.442L13.375 12l2.438 2.184c.624.632 1.412.957 2.237.957 1.714 0 3.117-1.403 3.117-3.141s-1.403-3.141-3.117-3.141c-.834 0-1.613.325-2.2.92Z""/>";
        /// <summary>
        /// Two paths sit in one line, separated by a space, with fill written after d. Attribute
        /// order has no effect on SVG rendering.
        /// </summary>
        public const string Info = @"<path d=""M1 12C1 5.925 5.925 1 12 1s11 4.925 11 11-4.925 11-11 11S1 18.075 1 12Zm1.76 0c0 5.101 4.139 9.24 9.24 9.24s9.24-4.14 9.24-9.24S17.1 2.76 12 2.76 2.76 6.9 2.76 12Z"" fill=""currentColor""/> <path d=""M10.815 7.656a1.185 1.185 0 1 0 2.37 0 1.185 1.185 0 0 0-2.37 0Zm1.777 2.764h-1.184a.198.198 0 0 0-.198.198v6.713c0 .109.089.198.198.198h1.184a.198.198 0 0 0 .198-.198v-6.713a.198.198 0 0 0-.198-.198Z"" fill=""currentColor""/>";
        /// <summary>
        /// Closed with an explicit &lt;/path&gt; tag instead of /&gt;, as SignOut is. Both forms
        /// give the same element when parsed.
        /// </summary>
        public const string InfoFilled = @"<path fill=""currentColor"" d=""M12 2C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm1 15h-2v-6h2v6zm0-8h-2V7h2v2z""></path>";
        /// <summary>
        /// The longest single path in the class, filled with currentColor and with no fill-rule.
        /// Its inner openings depend on the winding direction of each subpath under the nonzero
        /// rule.
        /// </summary>
        public const string Instagram = @"<path fill=""currentColor"" d=""M12 0C8.743 0 8.334.015 7.054.072 5.776.132 4.905.333 4.14.63c-.8.301-1.526.774-2.125 1.385A5.89 5.89 0 0 0 .63 4.14c-.297.762-.5 1.635-.558 2.91C.015 8.332 0 8.74 0 12.002c0 3.257.015 3.665.072 4.945.06 1.278.261 2.15.558 2.913a5.894 5.894 0 0 0 1.385 2.125 5.856 5.856 0 0 0 2.123 1.385c.766.297 1.636.5 2.913.558C8.332 23.985 8.742 24 12 24c3.26 0 3.666-.015 4.947-.072 1.277-.06 2.151-.261 2.915-.558a5.875 5.875 0 0 0 2.123-1.385 5.894 5.894 0 0 0 1.385-2.125c.296-.764.498-1.635.558-2.913.057-1.28.072-1.688.072-4.947 0-3.26-.015-3.668-.072-4.949-.06-1.276-.262-2.149-.558-2.911a5.89 5.89 0 0 0-1.385-2.125A5.867 5.867 0 0 0 19.86.63c-.765-.297-1.638-.5-2.915-.558C15.665.015 15.258 0 11.997 0h.005H12Zm-1.075 2.163H12c3.205 0 3.584.01 4.848.069 1.17.052 1.806.249 2.23.412.559.218.96.479 1.38.899.42.42.679.819.896 1.38.165.421.36 1.058.413 2.228.058 1.264.07 1.643.07 4.846 0 3.203-.012 3.584-.07 4.848-.053 1.17-.249 1.805-.413 2.228-.192.52-.499.992-.898 1.378-.42.42-.819.68-1.38.897-.42.165-1.056.36-2.228.414-1.264.057-1.643.07-4.848.07-3.204 0-3.585-.013-4.849-.07-1.17-.054-1.804-.249-2.228-.414a3.716 3.716 0 0 1-1.38-.897 3.72 3.72 0 0 1-.9-1.38c-.163-.422-.36-1.058-.412-2.228-.057-1.264-.069-1.643-.069-4.849 0-3.204.012-3.582.069-4.846.054-1.17.249-1.806.414-2.23.218-.559.478-.96.899-1.38.42-.42.819-.679 1.38-.896.423-.165 1.057-.36 2.227-.414 1.107-.052 1.536-.067 3.772-.068v.003Zm7.482 1.992a1.44 1.44 0 1 0 0 2.88 1.44 1.44 0 0 0 0-2.88Zm-6.405 1.683a6.163 6.163 0 1 0-.193 12.325 6.163 6.163 0 0 0 .193-12.325Zm0 2.162a4 4 0 1 1 0 8 4 4 0 0 1 0-8Z""/>";
        /// <summary>
        /// One filled path in currentColor made of three subpaths.
        /// </summary>
        public const string Edit = @"<path fill=""currentColor"" d=""m14.06 9 .94.94L5.92 19H5v-.92L14.06 9Zm3.6-6c-.25 0-.51.1-.7.29l-1.83 1.83 3.75 3.75 1.83-1.83c.39-.39.39-1.04 0-1.41l-2.34-2.34c-.2-.2-.45-.29-.71-.29Zm-3.6 3.19L3 17.25V21h3.75L17.81 9.94l-3.75-3.75Z""/>";
        /// <summary>
        /// Uses uppercase absolute commands (M, C, V, H, L) throughout, while most neighbours use
        /// relative lowercase ones. Both forms render the same. There is a space before /&gt;.
        /// </summary>
        public const string Email = @"<path fill=""currentColor"" d=""M22 6C22 4.9 21.1 4 20 4H4C2.9 4 2 4.9 2 6V18C2 19.1 2.9 20 4 20H20C21.1 20 22 19.1 22 18V6M20 6L12 11L4 6H20M20 18H4V8L12 13L20 8V18Z"" />";
        /// <summary>
        /// Its outline starts at x 0 and reaches x 24, so it uses the full width of the 24-unit
        /// range.
        /// </summary>
        public const string EmailAlert = @"<path fill=""currentColor"" d=""m18 8-8 5-8-5V6l8 5 8-5m0-2H2C.9 4 0 4.9 0 6v12c0 1.1.9 2 2 2h16c1.1 0 2-.9 2-2V6c0-1.1-.9-2-2-2Zm6 3h-2v6h2V7Zm0 8h-2v2h2v-2Z""/>";
        /// <summary>
        /// Has two spaces between the fill and d attributes, which XML treats the same as one.
        /// </summary>
        public const string EmailSent = @"<path fill=""currentColor""  d=""M13 18c0-3.31 2.69-6 6-6 1.1 0 2.12.3 3 .81V5a2 2 0 0 0-2-2H4c-1.11 0-2 .89-2 2v12a2 2 0 0 0 2 2h9.09c-.05-.33-.09-.66-.09-1ZM4 7V5l8 5 8-5v2l-8 5-8-5Zm13.75 14.16-2.75-3L16.16 17l1.59 1.59L21.34 15l1.16 1.41-4.75 4.75Z""/>";
        /// <summary>
        /// Separates numbers with commas, which SVG path syntax accepts in place of spaces. There
        /// is a space before /&gt;.
        /// </summary>
        public const string MarkerOutline = @"<path fill=""currentColor"" d=""M12,6.5A2.5,2.5 0 0,1 14.5,9A2.5,2.5 0 0,1 12,11.5A2.5,2.5 0 0,1 9.5,9A2.5,2.5 0 0,1 12,6.5M12,2A7,7 0 0,1 19,9C19,14.25 12,22 12,22C12,22 5,14.25 5,9A7,7 0 0,1 12,2M12,4A5,5 0 0,0 7,9C7,10 7,12 12,18.71C17,12 17,10 17,9A5,5 0 0,0 12,4Z"" />";
        /// <summary>
        /// Uses evenodd for both fill-rule and clip-rule. Only fill-rule affects this path, because
        /// it is not inside a clipPath.
        /// </summary>
        public const string Menu = @"<path fill=""currentColor"" fill-rule=""evenodd"" d=""M3.75 18a.75.75 0 0 1 .75-.75h15a.75.75 0 1 1 0 1.5h-15a.75.75 0 0 1-.75-.75Zm0-6a.75.75 0 0 1 .75-.75h15a.75.75 0 1 1 0 1.5h-15a.75.75 0 0 1-.75-.75Zm0-6a.75.75 0 0 1 .75-.75h15a.75.75 0 1 1 0 1.5h-15A.75.75 0 0 1 3.75 6Z"" clip-rule=""evenodd""/>";

        /// <summary>
        /// Holds the same two path geometries as Plus. The first path's stroke is #FFFFFF00, an
        /// eight-digit hex color whose last pair, 00, is zero alpha, so that line is fully
        /// transparent and only the second path shows. Coordinates span about 1.2 to 15.8, not 24.
        /// </summary>
        public const string Minus =
            @"<path d=""M8.50064 15.7907V1.20737"" stroke=""#FFFFFF00"" stroke-width=""2"" stroke-linecap=""round"" stroke-linejoin=""round""/><path d=""M15.7923 8.49902H1.20898"" stroke=""currentColor"" stroke-width=""2"" stroke-linecap=""round"" stroke-linejoin=""round""/>";

        /// <summary>
        /// Both fill and stroke are currentColor, with stroke-width 1. The stroke is centred on the
        /// outline, so each shape grows by 0.5 units on every side and a gap between subpaths
        /// narrows by 1 unit.
        /// </summary>
        public const string PartlyCloudyWeather = @"<path fill=""currentColor"" stroke=""currentColor"" stroke-width=""1"" d=""M8.943 1.777c.098 1.276.689 1.374.689.098 0-.736-.099-1.006-.394-1.006-.27 0-.344.22-.295.908ZM2.99 3.519c0 .122.32.515.714.883.885.834 1.328.392.492-.49-.541-.565-1.206-.786-1.206-.393ZM14.576 3.911c-.837.883-.394 1.325.492.49.393-.367.713-.76.713-.882 0-.393-.664-.172-1.205.392ZM7.27 5.997c-2.14.956-3.123 3.68-2.189 5.961.123.32 0 .442-.54.565-1.452.294-2.805 1.177-3.42 2.208-1.107 1.913-.59 4.784 1.083 5.986 1.082.76 2.779 1.129 3.763.859.713-.221.984-.147 1.943.441a6.79 6.79 0 0 0 7.133 0c.96-.588 1.23-.662 1.943-.441.984.27 2.681-.098 3.764-.859 1.648-1.178 2.189-4.023 1.131-5.913-.689-1.226-2.287-2.183-3.788-2.281-.91-.05-1.328-.246-2.041-.933-.492-.466-1.132-.98-1.402-1.104-.345-.171-.64-.687-.812-1.374-.32-1.3-1.525-2.772-2.657-3.238-1.106-.466-2.705-.417-3.91.123Zm4.01.76c.885.515 1.476 1.325 1.77 2.38l.198.711-1.378-.098c-1.697-.122-3.788.614-4.82 1.669-.394.417-.788.736-.886.736-.27 0-.714-1.448-.714-2.331 0-.957.837-2.257 1.944-2.993 1.057-.712 2.779-.76 3.886-.074Zm2.927 4.367c.566.27 1.328.883 1.746 1.35.615.711.886.834 1.845.834 2.14 0 3.886 1.644 3.886 3.68 0 2.625-2.435 4.490-4.92 3.754-.737-.197-.958-.172-1.72.368-1.23.834-2.067 1.104-3.567 1.104s-2.337-.27-3.567-1.104c-.762-.54-.984-.565-1.722-.368-2.484.736-4.92-1.129-4.92-3.754 0-2.036 1.747-3.68 3.887-3.68.96 0 1.23-.123 1.87-.859a5.696 5.696 0 0 1 4.698-1.938c.836.049 1.943.343 2.484.613ZM.53 9.579c0 .27.271.368.985.368.713 0 .984-.098.984-.368s-.271-.368-.984-.368c-.714 0-.984.098-.984.368ZM16.076 9.505c.074.172.566.343 1.131.393.812.049 1.034 0 1.034-.295 0-.294-.271-.392-1.132-.392-.787 0-1.082.098-1.033.294Z""/>";
        /// <summary>
        /// One filled path in currentColor whose lowest subpath reaches y 24, the bottom edge of
        /// the 24-unit range.
        /// </summary>
        public const string PayLater = @"<path fill=""currentColor"" d=""M12 2C6.486 2 2 6.486 2 12s4.486 10 10 10a9.954 9.954 0 0 0 3-.46v-2.13a7.946 7.946 0 0 1-3 .59c-4.411 0-8-3.589-8-8s3.589-8 8-8c3.35 0 6.22 2.072 7.41 5h2.13C20.261 4.947 16.468 2 12 2Zm-1 4v5.586l-3.707 3.707 1.414 1.414L13 12.414V6h-2Zm8.404 5v1.463c-.363.044-2.404.41-2.404 2.754 0 3.42 3.967 2.405 3.967 4.687 0 1.142-.773 1.17-.93 1.17-.143 0-1.084.072-1.084-1.676h-2.02c0 2.961 2.244 3.197 2.577 3.24V24h1.07v-1.361c.361-.043 2.406-.365 2.406-2.748 0-3.282-3.985-2.653-3.986-4.666 0-1.153.953-1.19 1.096-1.19.262 0 .884.222.884 1.627H23c0-2.689-2.175-3.109-2.518-3.172V11h-1.078Z""/>";
        /// <summary>
        /// Its first subpath, from m22.9 21.2 to the first Z, is identical to that of
        /// PersonSettingOutlined. The rest of the path differs between the two.
        /// </summary>
        public const string PersonSettingFilled = @"<path fill=""currentColor"" d=""m22.9 21.2-4.1-4.1c.4-1 .2-2.3-.7-3.1-.9-.9-2.2-1.1-3.3-.6l1.9 1.9-1.4 1.4-2-2c-.5 1.1-.3 2.4.6 3.4.9.9 2.1 1.1 3.1.7l4.1 4.1c.2.2.5.2.6 0l1-1c.3-.3.3-.6.2-.7ZM13 20H2v-2c0-2.2 3.6-4 8-4 .5 0 1 0 1.4.1-.3.6-.4 1.2-.4 1.9 0 1.6.8 3.1 2 4ZM10 4C7.8 4 6 5.8 6 8s1.8 4 4 4 4-1.8 4-4-1.8-4-4-4Z""/>";
        /// <summary>
        /// Shares its first subpath with PersonSettingFilled. The later subpaths draw the remaining
        /// outline, still filled with currentColor.
        /// </summary>
        public const string PersonSettingOutlined = @"<path fill=""currentColor"" d=""m22.9 21.2-4.1-4.1c.4-1 .2-2.3-.7-3.1-.9-.9-2.2-1.1-3.3-.6l1.9 1.9-1.4 1.4-2-2c-.5 1.1-.3 2.4.6 3.4.9.9 2.1 1.1 3.1.7l4.1 4.1c.2.2.5.2.6 0l1-1c.3-.3.3-.6.2-.7ZM10 12c2.2 0 4-1.8 4-4s-1.8-4-4-4-4 1.8-4 4 1.8 4 4 4Zm0-6c1.1 0 2 .9 2 2s-.9 2-2 2-2-.9-2-2 .9-2 2-2Zm3 14H2v-3c0-2.7 5.3-4 8-4 .5 0 1.2.1 1.9.2-.4.5-.6 1.1-.8 1.8-.4 0-.7-.1-1.1-.1-3 0-6.1 1.5-6.1 2.1v1.1h7.6c.3.8.9 1.4 1.5 1.9Z""/>";

        /// <summary>
        /// Both strokes are currentColor and 2 units wide with round caps. The vertical line runs
        /// at x 8.50064 from y 15.79 to 1.21, and the horizontal line at y 8.499 from x 15.79 to
        /// 1.21, so they cross near (8.5, 8.5).
        /// </summary>
        public const string Plus =
            @"<path d=""M8.50064 15.7907V1.20737"" stroke=""currentColor"" stroke-width=""2"" stroke-linecap=""round"" stroke-linejoin=""round""/><path d=""M15.7923 8.49902H1.20898"" stroke=""currentColor"" stroke-width=""2"" stroke-linecap=""round"" stroke-linejoin=""round""/>";
        /// <summary>
        /// One filled path in currentColor. Its second subpath uses relative coordinates from the
        /// point where the first one ends.
        /// </summary>
        public const string Profile = @"<path fill=""currentColor"" d=""M12.5 12a4.25 4.25 0 1 0 0-8.5 4.25 4.25 0 0 0 0 8.5Zm-7 8.5a7 7 0 1 1 14 0h-14Z""/>";
        /// <summary>
        /// Separates numbers with commas, as MarkerOutline does, and has a space before /&gt;.
        /// </summary>
        public const string ProfileCircle = @"<path fill=""currentColor"" d=""M12,19.2C9.5,19.2 7.29,17.92 6,16C6.03,14 10,12.9 12,12.9C14,12.9 17.97,14 18,16C16.71,17.92 14.5,19.2 12,19.2M12,5A3,3 0 0,1 15,8A3,3 0 0,1 12,11A3,3 0 0,1 9,8A3,3 0 0,1 12,5M12,2A10,10 0 0,0 2,12A10,10 0 0,0 12,22A10,10 0 0,0 22,12C22,6.47 17.5,2 12,2Z"" />";
        /// <summary>
        /// The literal starts with two spaces, which do not affect rendering. From M19.5 3.5 onward
        /// the path text is identical to ReceiptSuccess, so only the first subpath differs between
        /// them.
        /// </summary>
        public const string ReceiptFailed = @"  <path fill=""currentColor"" d=""M21.12 15.46 19 17.59l-2.12-2.12-1.41 1.41L17.59 19l-2.12 2.12 1.41 1.42L19 20.41l2.12 2.13 1.42-1.42L20.41 19l2.13-2.12-1.42-1.42ZM19.5 3.5 18 2l-1.5 1.5L15 2l-1.5 1.5L12 2l-1.5 1.5L9 2 7.5 3.5 6 2 4.5 3.5 3 2v20l1.5-1.5L6 22l1.5-1.5L9 22l1.5-1.5L12 22l1.26-1.26c-.17-.56-.26-1.15-.26-1.74 0-.68.12-1.36.34-2H6v-2h8.53A6.003 6.003 0 0 1 21 13.34V2l-1.5 1.5ZM18 13H6v-2h12v2Zm0-4H6V7h12v2Z""/>";
        /// <summary>
        /// Shares everything from M19.5 3.5 onward with ReceiptFailed. Changes to that shared part
        /// must be made in both constants to keep them alike.
        /// </summary>
        public const string ReceiptSuccess = @"  <path fill=""currentColor"" d=""m18.25 22-2.75-3 1.16-1.18 1.59 1.59 3.59-3.59L23 17.23M19.5 3.5 18 2l-1.5 1.5L15 2l-1.5 1.5L12 2l-1.5 1.5L9 2 7.5 3.5 6 2 4.5 3.5 3 2v20l1.5-1.5L6 22l1.5-1.5L9 22l1.5-1.5L12 22l1.26-1.26c-.17-.56-.26-1.15-.26-1.74 0-.68.12-1.36.34-2H6v-2h8.53A6.003 6.003 0 0 1 21 13.34V2l-1.5 1.5ZM18 13H6v-2h12v2Zm0-4H6V7h12v2Z""/>";
        /// <summary>
        /// One filled path in currentColor. Its coordinates run from x 2 to 24.
        /// </summary>
        public const string Reload = @"<path fill=""currentColor"" d=""M2 12a9 9 0 0 0 9 9c2.39 0 4.68-.94 6.4-2.6l-1.5-1.5A6.706 6.706 0 0 1 11 19c-6.24 0-9.36-7.54-4.95-11.95C10.46 2.64 18 5.77 18 12h-3l4 4h.1l3.9-4h-3a9 9 0 0 0-18 0Z""/>";
        /// <summary>
        /// One filled path in currentColor with a space before /&gt;. It reaches past 23 on both
        /// axes.
        /// </summary>
        public const string Search = @"<path fill=""currentColor"" d=""M16.781 15.678h.326l6.397 6.397a1.01 1.01 0 0 1-1.43 1.429l-6.455-6.456-.124-.125-.14.108a9.4 9.4 0 1 1 1.676-1.675l-.25.322ZM9.601 17A7.4 7.4 0 1 0 9.6 2.2a7.4 7.4 0 0 0 0 14.8Z"" />";
        /// <summary>
        /// Uses evenodd for fill-rule, so the inner subpath is left unpainted because of the
        /// crossing count, not the drawing direction.
        /// </summary>
        public const string Selected = @"<path fill=""currentColor"" fill-rule=""evenodd"" d=""M12 0a12 12 0 1 0 0 24 12 12 0 0 0 0-24Zm5.2 9.97a1.1 1.1 0 1 0-1.67-1.4l-4.7 5.63-2.42-2.43a1.1 1.1 0 0 0-1.54 1.55l3.27 3.27a1.1 1.1 0 0 0 1.6-.07l5.46-6.55Z"" clip-rule=""evenodd""/>";
        /// <summary>
        /// One filled path in currentColor made of four subpaths.
        /// </summary>
        public const string Setting = @"<path fill=""currentColor"" d=""M8 13c-1.86 0-3.41 1.28-3.86 3H2v2h2.14c.45 1.72 2 3 3.86 3 1.86 0 3.41-1.28 3.86-3H22v-2H11.86c-.45-1.72-2-3-3.86-3Zm0 6c-1.1 0-2-.9-2-2s.9-2 2-2 2 .9 2 2-.9 2-2 2ZM19.86 6c-.45-1.72-2-3-3.86-3-1.86 0-3.41 1.28-3.86 3H2v2h10.14c.45 1.72 2 3 3.86 3 1.86 0 3.41-1.28 3.86-3H22V6h-2.14ZM16 9c-1.1 0-2-.9-2-2s.9-2 2-2 2 .9 2 2-.9 2-2 2Z""/>";
        /// <summary>
        /// The value starts with one space, which does not affect rendering. It is one filled path
        /// in currentColor.
        /// </summary>
        public const string SettingOff = @" <path fill=""currentColor"" d=""M23 21.73 3.28 2 2 3.27l2.88 2.87L3.22 9c-.13.22-.07.49.12.64l2.11 1.63c-.04.34-.07.67-.07 1 0 .33.03.65.07.97L3.34 14.9c-.19.15-.25.42-.12.64l2 3.46c.12.22.39.3.61.22l2.49-1.01c.52.4 1.06.74 1.69.99l.37 2.65c.04.24.25.42.5.42h4c.25 0 .46-.18.5-.42l.37-2.65c.51-.21.96-.48 1.39-.79L21.73 23 23 21.73Zm-10.12-5.96c-1.93 0-3.5-1.57-3.5-3.5 0-.5.12-.92.29-1.33l4.54 4.54c-.41.18-.83.29-1.33.29Zm-.26-6.97L9.44 5.62c.19-.1.37-.2.57-.28l.37-2.65c.04-.24.25-.42.5-.42h4c.25 0 .46.18.5.42l.37 2.65c.63.25 1.17.59 1.69.98l2.49-1c.22-.09.49 0 .61.22l2 3.46c.12.22.07.49-.12.64l-2.11 1.63c.04.34.07.67.07 1 0 .33-.03.65-.07.97l2.11 1.66c.19.15.24.42.12.64l-1.16 2.02-5.03-5.03c.03-.08.03-.17.03-.26 0-1.93-1.57-3.5-3.5-3.5-.09 0-.17 0-.26.03Z""/>";
        /// <summary>
        /// Starts with one space, like SettingOff, and is a single filled path in currentColor.
        /// </summary>
        public const string SettingSync = @" <path fill=""currentColor"" d=""M11.24 17.5c0-1.1.3-2.1.7-3h-.2c-1.9 0-3.5-1.6-3.5-3.5s1.6-3.5 3.5-3.5 3.5 1.6 3.5 3.5c0 .2 0 .4-.1.5.8-.3 1.6-.5 2.6-.5.5 0 1 .1 1.5.2V11c0-.3 0-.7-.1-1l2.1-1.6c.2-.2.2-.4.1-.6l-2-3.5c-.1-.3-.3-.3-.6-.3l-2.5 1c-.5-.4-1.1-.7-1.7-1l-.4-2.7c.1-.1-.2-.3-.4-.3h-4c-.2 0-.5.2-.5.4l-.4 2.7c-.6.2-1.1.6-1.7.9l-2.4-1c-.3 0-.5 0-.7.3l-2 3.5c-.1.2 0 .4.2.6l2.1 1.6c0 .3-.1.7-.1 1 0 .3 0 .7.1 1l-2.1 1.7c-.2.2-.2.4-.1.6l2 3.5c.1.2.3.2.6.2l2.5-1c.5.4 1.1.7 1.7 1l.4 2.7c0 .2.2.4.5.4h2.5c-.7-1.1-1.1-2.3-1.1-3.6Zm6.5-4V12l-2.2 2.2 2.2 2.2V15c1.4 0 2.5 1.1 2.5 2.5 0 .4-.1.8-.3 1.1l1.1 1.1c1.2-1.8.7-4.3-1.1-5.5-.6-.5-1.4-.7-2.2-.7Zm0 6.5c-1.4 0-2.5-1.1-2.5-2.5 0-.4.1-.8.3-1.1l-1.1-1.1c-1.2 1.8-.7 4.3 1.1 5.5.7.4 1.4.7 2.2.7V23l2.2-2.2-2.2-2.3V20Z""/>";
        /// <summary>
        /// Closed with an explicit &lt;/path&gt; tag and uses lowercase z, as InfoFilled does. Both
        /// parse the same as the self-closing form.
        /// </summary>
        public const string SignOut = @"<path fill=""currentColor"" d=""M17 7l-1.41 1.41L18.17 11H8v2h10.17l-2.58 2.58L17 17l5-5zM4 5h8V3H4c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h8v-2H4V5z""></path>";
        /// <summary>
        /// One filled path in currentColor, spanning y 0 to 24.
        /// </summary>
        public const string Stack = @"<path fill=""currentColor"" d=""m12 16.54 7.37-5.74L21 12.07l-9 7-9-7 1.62-1.26L12 16.54ZM12 14 3 7l9-7 9 7-9 7Zm0-11.47L6.26 7 12 11.47 17.74 7 12 2.53Zm0 18.94 7.37-5.74L21 17l-9 7-9-7 1.62-1.26L12 21.47Z""/>";
        /// <summary>
        /// One filled path in currentColor. Its coordinates reach from about 2 to 22.14 across.
        /// </summary>
        public const string StackCrossedOut = @"<path fill=""currentColor"" d=""m12 4.53-1.17.91L9.41 4 12 2l9 7-3.72 2.89-1.43-1.42L17.74 9 12 4.53Zm9 9.54-.87.68-1.43-1.43.67-.52L21 14.07ZM3.41.86l18.73 18.73L20.73 21l-3.78-3.78L12 21.07l-9-7 1.62-1.26L12 18.54l3.5-2.75-1.4-1.42L12 16 3 9l3.22-2.5L2 2.27 3.41.86ZM12 13.47l.67-.53-5.02-5.02L6.26 9 12 13.47Z""/>";
        /// <summary>
        /// Uses the default nonzero fill rule, with a space before /&gt;. Whether the inner subpath
        /// shows as a hole depends on its drawing direction relative to the outer circle.
        /// </summary>
        public const string StoredValue = @"<path fill=""currentColor"" d=""M12 24C5.372 24 0 18.628 0 12S5.372 0 12 0s12 5.372 12 12-5.372 12-12 12Zm0-17.092L6.908 12 12 17.092 17.092 12 12 6.908Z"" />";
        /// <summary>
        /// One filled path in currentColor, with no fill-rule attribute.
        /// </summary>
        public const string TikTok = @"<path fill=""currentColor"" d=""M13.5 0h2.97c.216 1.073.81 2.425 1.853 3.768C19.343 5.084 20.695 6 22.5 6v3c-2.63 0-4.605-1.221-6-2.744V16.5A7.5 7.5 0 1 1 9 9v3a4.5 4.5 0 1 0 4.5 4.5V0Z""/>";
        /// <summary>
        /// One filled path in currentColor with a space before /&gt;. Its coordinates run from
        /// about 0.96 to 23.28 vertically.
        /// </summary>
        public const string TrashCan = @"<path fill=""currentColor"" d=""M18 4.32v.24h4c.265 0 .52.101.707.281.188.18.293.424.293.679a.941.941 0 0 1-.293.679c-.187.18-.442.281-.707.281h-1.5v13.44c0 .891-.369 1.746-1.025 2.376A3.575 3.575 0 0 1 17 23.28H7a3.575 3.575 0 0 1-2.475-.984A3.293 3.293 0 0 1 3.5 19.92V6.48H2c-.265 0-.52-.101-.707-.281A.94.94 0 0 1 1 5.52c0-.255.105-.499.293-.679.187-.18.442-.281.707-.281h4V3.12c0-.573.237-1.122.659-1.527A2.298 2.298 0 0 1 8.25.96h7.5c.597 0 1.169.228 1.591.633.422.405.659.954.659 1.527v1.2Zm-2-1.2v-.24H8v1.68h8V3.12Zm2.5 3.6v-.24h-13v13.44c0 .382.158.748.44 1.018.28.27.662.422 1.06.422h10c.398 0 .78-.152 1.06-.422.282-.27.44-.636.44-1.018V6.72Z"" />";
        /// <summary>
        /// Drawn entirely with 1.5-unit strokes in currentColor and no fill attributes. It starts
        /// with the same unpainted 24-unit box path as Arrow and XSmall. The value spans four
        /// source lines, so it contains line breaks.
        /// </summary>
        public const string TrashCanFilled = @"<path fill=""none"" d=""M0 0h24v24H0z""/>
  <path stroke=""currentColor"" stroke-linecap=""round"" stroke-width=""1.5"" d=""M6 9v10a2 2 0 0 0 2 2h8a2 2 0 0 0 2-2V9""/>
  <path stroke=""currentColor"" stroke-linecap=""round"" stroke-linejoin=""round"" stroke-width=""1.5"" d=""M4 6h16M9 9v9m3-9v9m3-9v9""/>
  <path stroke=""currentColor"" stroke-width=""1.5"" d=""m7 6 .479-1.58A2 2 0 0 1 9.393 3h5.214a2 2 0 0 1 1.914 1.42L17 6""/>";
        /// <summary>
        /// Uses evenodd for fill-rule and clip-rule. Only fill-rule affects this path, because it
        /// is not used for clipping.
        /// </summary>
        public const string User = @"<path fill=""currentColor"" fill-rule=""evenodd"" d=""M12 12c3 0 5-2 5-5s-2-5-5-5-5 2-5 5 2 5 5 5ZM3 22c0-5 4-8 9-8s9 3 9 8H3Z"" clip-rule=""evenodd""/>";
        /// <summary>
        /// Three filled paths in currentColor, spread over three source lines, so the value
        /// contains line breaks and indentation.
        /// </summary>
        public const string WindyWeather = @"<path fill=""currentColor"" d=""M9.603 9.612h.053c.231 0 .43-.168.462-.409a3.558 3.558 0 0 1 3.532-3.134c.252 0 .462-.21.462-.463a.466.466 0 0 0-.462-.462 4.481 4.481 0 0 0-4.456 3.953.468.468 0 0 0 .41.515Zm-3.069 2.56h6.807l.412-.463h.05a.466.466 0 0 0-.462-.462H6.534a.466.466 0 0 0-.462.462c0 .253.21.463.462.463Zm-1.265 3.647h11.503l.412-.463h.05a.466.466 0 0 0-.462-.462H5.269a.466.466 0 0 0-.463.462c0 .253.21.463.463.463Z""/>
  <path fill=""currentColor"" d=""M12.878 11.71c0 .252.21.462.463.462a1.979 1.979 0 0 0 1.98-1.981 1.979 1.979 0 0 0-1.98-1.982 1.979 1.979 0 0 0-1.982 1.982c0 .252.21.462.463.462s.462-.21.462-.462a1.06 1.06 0 0 1 1.057-1.057 1.06 1.06 0 0 1 1.056 1.057c0 .581-.475 1.056-1.056 1.056a.466.466 0 0 0-.463.462Zm1.912 5.165a1.98 1.98 0 0 0 1.982 1.981 1.979 1.979 0 0 0 1.981-1.981 1.978 1.978 0 0 0-1.981-1.981.466.466 0 0 0-.463.462c0 .253.21.463.463.463.582 0 1.056.474 1.056 1.056 0 .582-.474 1.056-1.056 1.056a1.058 1.058 0 0 1-1.056-1.056.466.466 0 0 0-.463-.462.466.466 0 0 0-.462.462Z""/>
  <path fill=""currentColor"" d=""M17.182 9.203c.031.261.262.44.515.41a1.794 1.794 0 0 1 2.063 1.778c0 .994-.803 1.796-1.797 1.796H3.777a.466.466 0 0 0-.462.463c0 .253.21.463.462.463h14.184c1.5 0 2.722-1.223 2.722-2.722A2.727 2.727 0 0 0 18.03 8.67a4.49 4.49 0 0 0-4.381-3.526.466.466 0 0 0-.463.462c0 .253.21.463.463.463a3.564 3.564 0 0 1 3.532 3.134Z""/>";
        /// <summary>
        /// One filled path in currentColor whose last subpath closes with Z.
        /// </summary>
        public const string Wrench = @"<path fill=""currentColor"" d=""m22.7 19-9.1-9.1c.9-2.3.4-5-1.5-6.9-2-2-5-2.4-7.4-1.3L9 6 6 9 1.6 4.7C.4 7.1.9 10.1 2.9 12.1c1.9 1.9 4.6 2.4 6.9 1.5l9.1 9.1c.4.4 1 .4 1.4 0l2.3-2.3c.5-.4.5-1.1.1-1.4Z""/>";
        /// <summary>
        /// Split across two source lines with leading spaces inside the literal. It is one filled
        /// path in currentColor.
        /// </summary>
        public const string WrenchOutlined =
            @"  <path fill=""currentColor"" d=""m22.61 19-9.08-9.09c.93-2.34.47-5.1-1.44-7C9.79.61 6.21.4 3.66 2.26L7.5 6.11 6.08 7.5 2.25 3.69C.39 6.23.6 9.82 2.9 12.11c1.86 1.86 4.57 2.35 6.89 1.48l9.11 9.11c.39.39 1.02.39 1.41 0l2.3-2.3c.39-.4.39-1.01 0-1.4Zm-3 1.59-9.46-9.46c-.61.45-1.29.72-2 .82-1.36.2-2.79-.21-3.83-1.25C3.37 9.76 2.93 8.5 3 7.26l3.09 3.09 4.24-4.24L7.24 3c1.26-.05 2.49.39 3.44 1.33a4.469 4.469 0 0 1 1.24 3.96 4.35 4.35 0 0 1-.88 1.96l9.46 9.45-.89.89Z""/>";
        /// <summary>
        /// One filled path in currentColor that touches the edges of the 0 to 24 square, so no
        /// padding surrounds it.
        /// </summary>
        public const string X = @"<path fill=""currentColor"" d=""M.3 1.7A1 1 0 1 1 1.7.3L12 10.58 22.3.29a1 1 0 0 1 1.4 1.42L13.42 12l10.3 10.3a1 1 0 0 1-1.42 1.4L12 13.42 1.7 23.71a1 1 0 0 1-1.4-1.42L10.58 12 .29 1.7Z""/>";
        /// <summary>
        /// A full 24-unit disc followed by a second subpath in the same path, with no fill-rule.
        /// Whether the second subpath shows as a cut-out depends on its winding under the nonzero
        /// rule.
        /// </summary>
        public const string XFilled = @"<path fill=""currentColor"" d=""M24 12a12 12 0 1 1-24 0 12 12 0 0 1 24 0ZM8.031 6.969a.751.751 0 1 0-1.062 1.062L10.939 12l-3.97 3.969a.75.75 0 1 0 1.062 1.062L12 13.061l3.969 3.97a.752.752 0 0 0 1.062-1.062L13.061 12l3.97-3.969a.753.753 0 0 0-.244-1.225.751.751 0 0 0-.818.163L12 10.939 8.031 6.97Z""/>";
        /// <summary>
        /// Starts with the same unpainted 24-unit box path as Arrow. The visible part is a stroke 2
        /// units wide with round caps and joins, in currentColor.
        /// </summary>
        public const string XSmall = @"<path fill=""none"" d=""M0 0h24v24H0z""/>
  <path stroke=""currentColor"" stroke-linecap=""round"" stroke-linejoin=""round"" stroke-width=""2"" d=""m6 17.998 12-12m0 12-12-12""/>";
        /// <summary>
        /// One filled path in currentColor whose outline spans x 0 to 24 and y about 3 to 21.
        /// </summary>
        public const string YouTube = @"<path fill=""currentColor"" d=""M12.076 2.998h.134c1.233.005 7.48.05 9.165.503a3.015 3.015 0 0 1 2.122 2.13c.152.57.259 1.325.33 2.103l.015.156.034.39.011.156c.098 1.371.11 2.655.111 2.935v.113a48.123 48.123 0 0 1-.123 3.09l-.012.158-.013.155c-.075.858-.186 1.71-.353 2.337a3.01 3.01 0 0 1-2.122 2.13c-1.74.469-8.354.502-9.27.503h-.213c-.463 0-2.38-.009-4.39-.078l-.255-.009-.131-.006-.256-.01-.257-.011c-1.665-.073-3.25-.192-3.981-.39A3.01 3.01 0 0 1 .5 17.224C.333 16.6.222 15.745.147 14.887l-.012-.157-.012-.156A47.099 47.099 0 0 1 0 11.52v-.184c.003-.323.015-1.438.096-2.668l.01-.154.005-.078.012-.156.033-.39.015-.156c.072-.778.178-1.535.33-2.103a3.01 3.01 0 0 1 2.123-2.13c.73-.195 2.315-.315 3.98-.39l.255-.01.258-.01.13-.004.256-.01c1.428-.046 2.856-.072 4.284-.077h.29v-.002ZM9.6 7.814v7.226l6.236-3.611L9.6 7.813Z""/>";
    }
}
