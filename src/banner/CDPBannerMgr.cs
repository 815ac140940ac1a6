/*
 * Drives a downloadable banner through loading, layout and a show/hide animation, one frame per
 * process() call. The constructor starts a web request for a key=value config. process() polls it
 * and falls back to a binary cache on network errors. It then fetches the image for the current
 * screen width, falls back to a "default" folder, and caches both under the banner's save path.
 * INIT_BANNER computes shown and hidden positions from the align keys, and showBanner/hideBanner
 * set the states that process() animates by sliding or fading. isReady and draw depend on the
 * order of the state enum, and the last show time is saved so showings respect the configured
 * interval.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class CDPBannerMgr
{
    /// <summary>
    /// Slide speed in units per second for a 640-wide screen. INIT_BANNER scales it by 640 / screen
    /// width, so a 1280-wide screen gets 800 * 640 / 1280 = 400.
    /// </summary>
    private const float SPEED_640X = 800.0f;
    /// <summary>
    /// Fade rate per second for centered banners, so alpha goes from 0 to 1 in half a second.
    /// </summary>
    private const float ALPHA_SPEED = 2.0f;
    /// <summary>
    /// Cache files under banner.getSavePath(): the parsed config, the padded image as PNG, and the
    /// last show time.
    /// </summary>
    private const string CACHE_CONFIG_FILE = "banner_config.dat";
    private const string CACHE_IMAGE_FILE = "banner_image.dat";
    private const string BANNER_DATA_FILE = "banner_data.dat";
    /// <summary>
    /// 86400 seconds, one day: how old the loaded config must be before an app resume reloads it.
    /// </summary>
    private const long UPDATE_CONFIG_TIME = 60 * 60 * 24;

    /// <summary>
    /// Order matters: isReady treats HIDED and everything after it as ready, and draw renders SHOW
    /// and after. New values must keep this ordering.
    /// </summary>
    enum E_STATE
    {
        /// <summary>
        /// Set when the constructor gets no banner; process() then does nothing.
        /// </summary>
        DISABLED,

        /// <summary>
        /// Reached on a 404, an invalid config or a failed image. showBannerAfter ignores it, and
        /// only a resume after a day starts loading again.
        /// </summary>
        ERROR,
        LOAD_INFO,
        /// <summary>
        /// Waiting for the image made for the current screen width.
        /// </summary>
        LOAD_IMAGE,
        /// <summary>
        /// Waiting for the fallback image from the default folder, after the width-specific one
        /// failed.
        /// </summary>
        LOAD_IMAGE2,

        /// <summary>
        /// Lasts one process() call, which saves the config and computes the layout.
        /// </summary>
        INIT_BANNER,

        HIDED,
        SHOW,
        SHOWED,
        HIDE,
    }

    /// <summary>
    /// Pending download. It is set only while loading the config or an image, and set to null once
    /// its result is used.
    /// </summary>
    WWW request;
    /// <summary>
    /// Power-of-two copy of the picture with the picture at its lower-left corner, so imageSize,
    /// not the texture size, gives the visible area.
    /// </summary>
    Texture2D imageTex = null;
    IDPBanner banner;
    /// <summary>
    /// Helper GameObject carrying DPBannerResumerCom, which passes app resumes to
    /// _onApplicationResume.
    /// </summary>
    GameObject resumer;

    // config
    Vector2 imageSize;
    /// <summary>
    /// Parsed config keys, lowercased. image_resolution, image_width and image_height are added
    /// once the image is known.
    /// </summary>
    Dictionary<string, string> config;

    E_STATE state;

    Vector2 screenSize;
    float bannerSpeed;

    /// <summary>
    /// Position the banner slides from and back to: off-screen, or equal to showPosite when
    /// centered.
    /// </summary>
    Vector2 hidePosite;
    Vector2 showPosite;

    /// <summary>
    /// Close button centre relative to the banner's position; closeRadius 0 turns the close test
    /// off.
    /// </summary>
    Vector2 closePosite;
    float closeRadius;

    /// <summary>
    /// Minimum seconds between showings, computed from time_delta minutes.
    /// </summary>
    long showTimeDelta;

    /// <summary>
    /// True for center/center alignment, where the banner fades with alpha instead of sliding.
    /// </summary>
    bool centered;
    float alpha;
    /// <summary>
    /// Time.time of the previous process() call, used to size each animation step.
    /// </summary>
    float lastTime;
    /// <summary>
    /// A show requested before the banner was ready; INIT_BANNER performs it once the layout is
    /// done.
    /// </summary>
    bool showAfterInit;

    /// <summary>
    /// Saved in BANNER_DATA_FILE; showBanner compares it with the current time.
    /// </summary>
    DateTime lastShowTime;
    /// <summary>
    /// When a usable config was last obtained; the one-day reload on resume is measured from it.
    /// </summary>
    DateTime loadConfigTime;

    public CDPBannerMgr(IDPBanner _banner,
                        Vector2 _screenSize)
    {
        // Without a banner the manager stays DISABLED, and most public methods then do nothing.
        if (_banner != null)
        {
            banner = _banner;
            screenSize = _screenSize;
            banner.onUse(this);
            // Starts the config download and enters LOAD_INFO.
            _restart();
            resumer = new GameObject("CDPBannerMgr.DPBannerResumerCom");
            resumer.AddComponent<DPBannerResumerCom>().bannerMgr = this;
            // Must follow _restart, which resets lastShowTime. load() then restores the saved
            // value if the file exists.
            load();
        }
        else
        {
            state = E_STATE.DISABLED;
        }
    }

    public void release()
    {
        if (banner != null)
        {
            if (imageTex != null)
            {
                GameObject.DestroyImmediate(imageTex);
            }

            // Saves lastShowTime so the show interval survives an app restart.
            save();
            banner.release();
        }

        if (resumer != null)
        {
            GameObject.DestroyImmediate(resumer);
        }
    }

    public void process()
    {
        if (banner != null)
        {
            // Seconds since the previous call; SHOW and HIDE scale their step by it.
            float timeDelta = Time.time - lastTime;
            lastTime = Time.time;

            if (state == E_STATE.LOAD_INFO)
            {
                // Nothing happens until the config request finishes.
                if (request.isDone)
                {
                    banner.onDebug("end load config from web");

                    string cfg = string.Empty;
                    if (request.error == null)
                    {
                        // Lowercased only for the 404 test below. The success branch reads the raw
                        // bytes again so that values keep their case.
                        cfg = System.Text.Encoding.ASCII.GetString(request.bytes).ToLower();
                    }

                    // A 404 in the error text, or a body containing both "404" and "not found",
                    // counts as the banner being withdrawn. An empty config then overwrites the
                    // cache, so later offline fallbacks also fail checkConfig.
                    if ((request.error != null && request.error.IndexOf("404") >= 0) ||
                        (cfg.IndexOf("404") >= 0 && cfg.IndexOf("not found") >= 0))
                    {
                        banner.onDebug("load config from web response (detect 404): " + ((request.error != null) ? request.error : cfg));
                        banner.onDebug("disable");

                        request = null;

                        config = new Dictionary<string, string>();
                        saveConfig(config);

                        stateError();
                    }
                    else if (request.error != null)
                    {
                        // Other network errors fall back to the cached config. If its
                        // image_resolution equals the screen width, the cached image is used too;
                        // otherwise the image is downloaded using the cached banner_path and
                        // banner_name.
                        banner.onDebug("load config from web response: " + request.error);

                        request = null;

                        config = loadConfig();
                        if (checkConfig(config))
                        {
                            banner.onDebug("success restore banner from cache");

                            // The cached image is reused only if it was made for this exact screen
                            // width. "default" or another width triggers a download for this
                            // width, and if that download fails, a cached default image can still
                            // be reused.
                            if (config.ContainsKey("image_resolution") &&
                                string.Compare(config["image_resolution"], "default", true) != 0 &&
                                float.Parse(config["image_resolution"]) == screenSize.x)
                            {
                                imageTex = loadImage();
                                imageSize.x = float.Parse(config["image_width"]);
                                imageSize.y = float.Parse(config["image_height"]);

                                state = E_STATE.INIT_BANNER;
                                banner.onDebug("success restore image from cache '" + config["image_resolution"] + "'");
                            }
                            else
                            {
                                banner.onDebug("start load image from web '" + screenSize.x.ToString() + "'");
                                // The image address is banner_path/<screen width as
                                // int>/banner_name; for example, width 640 gives
                                // <banner_path>/640/<banner_name>.
                                request = new WWW(config["banner_path"] + "/" + ((int)screenSize.x).ToString() + "/" + config["banner_name"]);
                                state = E_STATE.LOAD_IMAGE;
                            }

                            // Restarts the one-day reload timer even though the config came from
                            // the cache.
                            loadConfigTime = System.DateTime.Now;
                        }
                        else
                        {
                            banner.onDebug("fail restore banner from cache");
                            stateError();
                        }
                    }
                    else
                    {
                        // Raw ASCII without lowercasing, so values such as banner_link keep their
                        // case.
                        string cfgF = System.Text.Encoding.ASCII.GetString(request.bytes);
                        banner.onDebug("success load config from web:\n" + cfgF);
                        request = null;

                        try
                        {
                            // Removing \r lets CRLF files split cleanly on \n.
                            cfgF = cfgF.Replace("\r", string.Empty);

                            string[] lines = cfgF.Split('\n');
                            config = new Dictionary<string, string>();
                            for (int i = 0; i < lines.Length; ++i)
                            {
                                // Lines without '=' are skipped. The value is everything after the
                                // first '=', so "a=b=c" gives key a and value b=c. Keys are
                                // lowercased but values are not.
                                if (lines[i].IndexOf('=') >= 0)
                                {
                                    string[] pair = lines[i].Split(new char[] { '=' }, 2);
                                    // A repeated key makes Add throw, and the catch below turns
                                    // that into ERROR.
                                    config.Add(pair[0].ToLower(), pair[1]);
                                }
                            }

                            if (checkConfig(config))
                            {
                                Dictionary<string, string> oldConfig = loadConfig();

                                // A cached config with the same banner_name means the cached image
                                // belongs to this banner. Its resolution and size are carried over
                                // so the image can be reused instead of downloaded.
                                if (oldConfig.ContainsKey("banner_name") && oldConfig["banner_name"] == config["banner_name"] &&
                                    oldConfig.ContainsKey("image_resolution"))
                                {
                                    config["image_resolution"] = oldConfig["image_resolution"];
                                    config["image_width"] = oldConfig["image_width"];
                                    config["image_height"] = oldConfig["image_height"];
                                }

                                if (config.ContainsKey("image_resolution") &&
                                    string.Compare(config["image_resolution"], "default", true) != 0 &&
                                    float.Parse(config["image_resolution"]) == screenSize.x)
                                {
                                    imageTex = loadImage();
                                    imageSize.x = float.Parse(config["image_width"]);
                                    imageSize.y = float.Parse(config["image_height"]);

                                    state = E_STATE.INIT_BANNER;
                                    banner.onDebug("success restore image from cache '" + config["image_resolution"] + "'");
                                }
                                else
                                {
                                    banner.onDebug("start load image from web '" + screenSize.x.ToString() + "'");
                                    request = new WWW(config["banner_path"] + "/" + ((int)screenSize.x).ToString() + "/" + config["banner_name"]);
                                    state = E_STATE.LOAD_IMAGE;
                                }

                                loadConfigTime = System.DateTime.Now;
                            }
                            else
                            {
                                stateError();
                                banner.onError("check config from web");
                            }
                        }
                        catch (Exception e)
                        {
                            stateError();
                            banner.onError("parse config: " + e.ToString());
                        }
                    }
                }
            }
            else if (state == E_STATE.LOAD_IMAGE ||
                     state == E_STATE.LOAD_IMAGE2)
            {
                // Both image states share this branch; the state tells whether this was the
                // width-specific download or the default one.
                if (request.isDone)
                {
                    banner.onDebug("end load image from web");

                    Texture2D tex = null;
                    if (request.error == null)
                    {
                        tex = request.texture;
                    }

                    // An 8x8 texture is handled like an error and goes to the fallback branch.
                    if (request.error == null && (tex.width != 8 || tex.height != 8))
                    {
                        try
                        {
                            tex = request.texture;
                            // Each side is padded up to a power of two. For example, 300x200
                            // becomes a 512x256 texture holding the picture in its lower-left
                            // 300x200 pixels.
                            int width = calcMultiply2(tex.width);
                            int height = calcMultiply2(tex.height);

                            if (imageTex != null)
                            {
                                GameObject.DestroyImmediate(imageTex);
                            }

                            imageTex = new Texture2D(width, height, TextureFormat.ARGB32, false);
                            Color[] cols = tex.GetPixels(0, 0, tex.width, tex.height);
                            imageTex.SetPixels(0, 0, tex.width, tex.height, cols);
                            imageTex.Apply(false, false);

                            // imageSize keeps the original picture size; layout, hit tests and the
                            // cached config use it, not the padded size.
                            imageSize = new Vector2(tex.width, tex.height);
                            GameObject.DestroyImmediate(tex);
                            imageTex.wrapMode = TextureWrapMode.Clamp;
                            imageTex.filterMode = FilterMode.Point;

                            request = null;

                            if (state == E_STATE.LOAD_IMAGE)
                            {
                                // Records which folder the image came from: the screen width, or
                                // "default" for the fallback. The cache-reuse checks compare
                                // against this value.
                                config["image_resolution"] = screenSize.x.ToString();
                            }
                            else
                            {
                                config["image_resolution"] = "default";
                            }
                            banner.onDebug("success create image from web '" + config["image_resolution"] + "'");

                            config["image_width"] = imageSize.x.ToString();
                            config["image_height"] = imageSize.y.ToString();

                            // Saves the padded texture as PNG. When the cache is reused, the
                            // picture size comes from image_width and image_height, not from the
                            // file.
                            saveImage(imageTex);

                            state = E_STATE.INIT_BANNER;
                        }
                        catch (Exception e)
                        {
                            stateError();
                            banner.onError("create image: " + e.ToString());
                        }
                    }
                    else
                    {
                        banner.onDebug("load image from web response: " + ((request.error != null) ? request.error : "unknown 8x8"));

                        // A failed width-specific download falls back to a cached default image if
                        // the config names one. Otherwise it downloads from the default folder.
                        if (state == E_STATE.LOAD_IMAGE)
                        {
                            if (config.ContainsKey("image_resolution") &&
                                string.Compare(config["image_resolution"], "default", true) == 0)
                            {
                                imageTex = loadImage();
                                imageSize.x = float.Parse(config["image_width"]);
                                imageSize.y = float.Parse(config["image_height"]);

                                state = E_STATE.INIT_BANNER;
                                banner.onDebug("success restore image from cache 'default'");
                            }
                            else
                            {
                                banner.onDebug("start load image from web 'default'");
                                request = new WWW(config["banner_path"] + "/" + "default" + "/" + config["banner_name"]);
                                state = E_STATE.LOAD_IMAGE2;
                            }
                        }
                        else
                        {
                            // The default image failed too, so the banner goes to ERROR.
                            banner.onError("load image from web: " + request.error);
                            request = null;

                            stateError();
                        }
                    }
                }
            }
            else if (state == E_STATE.INIT_BANNER)
            {
                // Saves the config now, including the image fields added above, so the next start
                // can reuse this image.
                saveConfig(config);

                closeRadius = 0.0f;
                try
                {
                    int index;
                    string keyResolution;
                    // Close button data is looked up under close_<resolution>. For example,
                    // resolution 640 uses the key close_640 with a value such as "10, 20, 15".
                    string resolution = config["image_resolution"];
                    foreach (KeyValuePair<string, string> pair in config)
                    {
                        index = pair.Key.IndexOf("close_");
                        if (index >= 0)
                        {
                            index += "close_".Length;
                            keyResolution = pair.Key.Substring(index, pair.Key.Length - index);
                            if (keyResolution == resolution)
                            {
                                string[] vars = pair.Value.Replace(" ", string.Empty).Split(',');
                                closePosite.x = float.Parse(vars[0]);
                                // y is flipped against the picture height: with imageSize.y of
                                // 200, "10, 20, 15" gives closePosite (10, 180) and radius 15.
                                closePosite.y = imageSize.y - float.Parse(vars[1]);
                                closeRadius = float.Parse(vars[2]);
                                break;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // closeRadius is assigned last, so any parse failure leaves it 0 and the close
                    // test off; layout continues.
                    banner.onError("parse close button: " + e.ToString());
                }

                showTimeDelta = 0L;

                try
                {
                    // time_delta is in minutes, so 30 gives 1800 seconds. If parsing fails it
                    // stays 0 and showings are not throttled.
                    showTimeDelta = (int.Parse(config["time_delta"]) * 60);
                }
                catch (Exception e)
                {
                    banner.onError("parse delta time: " + e.ToString());
                }

                // checkConfig has already required both keys. Any value other than min or max
                // means centered on that axis.
                string alignX = config["align_x"];
                string alignY = config["align_y"];

                centered = false;
                // The shown position sits against the chosen edges. Pictures wider than tall hide
                // past the top or bottom edge; others mostly hide to the left. Example: screen
                // 640x960, picture 640x100, align_x center, align_y max gives show (0, 860) and
                // hide (0, 960).
                if (string.Compare(alignX, "min", true) == 0)
                {
                    showPosite.x = 0;
                    if (string.Compare(alignY, "min", true) == 0)
                    {
                        showPosite.y = 0;
                        if (imageSize.x > imageSize.y)
                        {
                            hidePosite.x = showPosite.x;
                            hidePosite.y = -imageSize.y;
                        }
                        else
                        {
                            hidePosite.x = -imageSize.x;
                            hidePosite.y = showPosite.y;
                        }
                    }
                    else if (string.Compare(alignY, "max", true) == 0)
                    {
                        showPosite.y = screenSize.y - imageSize.y;
                        if (imageSize.x > imageSize.y)
                        {
                            hidePosite.x = showPosite.x;
                            hidePosite.y = screenSize.y;
                        }
                        else
                        {
                            hidePosite.x = -imageSize.x;
                            hidePosite.y = showPosite.y;
                        }
                    }
                    else
                    {
                        // Vertically centered pictures slide horizontally, here from off the left
                        // edge.
                        showPosite.y = (screenSize.y - imageSize.y) / 2;
                        hidePosite.x = -imageSize.x;
                        hidePosite.y = showPosite.y;
                    }
                }
                else if (string.Compare(alignX, "max", true) == 0)
                {
                    showPosite.x = screenSize.x - imageSize.x;
                    if (string.Compare(alignY, "min", true) == 0)
                    {
                        showPosite.y = 0;
                        if (imageSize.x > imageSize.y)
                        {
                            hidePosite.x = showPosite.x;
                            hidePosite.y = -imageSize.y;
                        }
                        else
                        {
                            hidePosite.x = -imageSize.x;
                            hidePosite.y = showPosite.y;
                        }
                    }
                    else if (string.Compare(alignY, "max", true) == 0)
                    {
                        showPosite.y = screenSize.y - imageSize.y;
                        if (imageSize.x > imageSize.y)
                        {
                            hidePosite.x = showPosite.x;
                            hidePosite.y = screenSize.y;
                        }
                        else
                        {
                            hidePosite.x = -imageSize.x;
                            hidePosite.y = showPosite.y;
                        }
                    }
                    else
                    {
                        showPosite.y = (screenSize.y - imageSize.y) / 2;
                        // With vertical centering, a max-aligned picture hides past the right edge
                        // instead.
                        hidePosite.x = screenSize.x;
                        hidePosite.y = showPosite.y;
                    }
                }
                else
                {
                    showPosite.x = (screenSize.x - imageSize.x) / 2;
                    if (string.Compare(alignY, "min", true) == 0)
                    {
                        showPosite.y = 0;
                        if (imageSize.x > imageSize.y)
                        {
                            hidePosite.x = showPosite.x;
                            hidePosite.y = -imageSize.y;
                        }
                        else
                        {
                            hidePosite.x = -imageSize.x;
                            hidePosite.y = showPosite.y;
                        }
                    }
                    else if (string.Compare(alignY, "max", true) == 0)
                    {
                        showPosite.y = screenSize.y - imageSize.y;
                        if (imageSize.x > imageSize.y)
                        {
                            hidePosite.x = showPosite.x;
                            hidePosite.y = screenSize.y;
                        }
                        else
                        {
                            hidePosite.x = -imageSize.x;
                            hidePosite.y = showPosite.y;
                        }
                    }
                    else
                    {
                        // Centered on both axes, the banner uses no off-screen position and fades
                        // in place starting from alpha 0.
                        showPosite.y = (screenSize.y - imageSize.y) / 2;
                        hidePosite = showPosite;
                        centered = true;
                        alpha = 0.0f;
                    }
                }

                // Passes the texture and the real picture size to the banner, then parks it at the
                // hidden position.
                banner.onReinit(imageTex, imageSize);

                banner.setPosite2(hidePosite);
                bannerSpeed = (SPEED_640X * 640 / screenSize.x);

                if (centered)
                {
                    banner.setAlpha(alpha);
                }

                banner.onDebug("is ready");
                state = E_STATE.HIDED;

                // Performs a show that was requested while loading.
                if (showAfterInit)
                {
                    showAfterInit = false;
                    showBannerAfter();
                }
            }
            else if (state == E_STATE.SHOW)
            {
                if (centered)
                {
                    alpha += ALPHA_SPEED * timeDelta;
                    if (alpha >= 1.0f)
                    {
                        alpha = 1.0f;
                        state = E_STATE.SHOWED;
                    }
                    banner.setAlpha(alpha);
                }
                else
                {
                    float speed = bannerSpeed * timeDelta;
                    // Moves along a straight line toward showPosite by bannerSpeed * timeDelta.
                    // When the remaining distance is no more than one step, it snaps to the target
                    // instead of overshooting.
                    Vector2 dir = (showPosite - banner.getPosite2());
                    if (dir.magnitude <= speed)
                    {
                        banner.setPosite2(showPosite);
                        state = E_STATE.SHOWED;
                    }
                    else
                    {
                        banner.setPosite2(banner.getPosite2() + (dir.normalized * speed));
                    }
                }
            }
            else if (state == E_STATE.HIDE)
            {
                if (centered)
                {
                    alpha -= ALPHA_SPEED * timeDelta;
                    if (alpha <= 0.0f)
                    {
                        alpha = 0.0f;
                        state = E_STATE.HIDED;
                    }
                    banner.setAlpha(alpha);
                }
                else
                {
                    float speed = bannerSpeed * timeDelta;
                    // Same stepping as SHOW, toward hidePosite.
                    Vector2 dir = (hidePosite - banner.getPosite2());
                    if (dir.magnitude <= speed)
                    {
                        banner.setPosite2(hidePosite);
                        state = E_STATE.HIDED;
                    }
                    else
                    {
                        banner.setPosite2(banner.getPosite2() + (dir.normalized * speed));
                    }
                }
            }

            // Passes the per-frame tick to the banner only once it is initialized.
            if (isReady() == true)
            {
                banner.process();
            }
        }
    }

    public void draw()
    {
        // Drawn during SHOW, SHOWED and HIDE; nothing is drawn while hidden or loading.
        if (banner != null && state >= E_STATE.SHOW)
        {
            banner.draw();
        }
    }

    public bool isReady()
    {
        // True for HIDED, SHOW, SHOWED and HIDE, because of the enum order.
        return (state >= E_STATE.HIDED);
    }

    public bool isBannerShow()
    {
        // Also true while a show waits for initialization.
        return (state == E_STATE.SHOWED || showAfterInit);
    }

    public void showBannerAfter()
    {
        if (isReady() == true)
        {
            showBanner();
        }
        else
        {
            // States from LOAD_INFO onward are still loading, so the request is remembered.
            // DISABLED and ERROR drop it.
            if (state >= E_STATE.LOAD_INFO)
            {
                showAfterInit = true;
            }
        }
    }

    public void showBanner()
    {
        if (isReady() == true)
        {
            // A call within showTimeDelta seconds of the previous showing does nothing.
            TimeSpan ts = new TimeSpan(DateTime.Now.Ticks - lastShowTime.Ticks);
            if (ts.TotalSeconds >= showTimeDelta)
            {
                lastShowTime = System.DateTime.Now;

                state = E_STATE.SHOW;
                // Reset so the first animation step is timed from this call.
                lastTime = Time.time;
                banner.onShow();

                showAfterInit = false;
                // Writes lastShowTime immediately, so the interval holds across restarts even
                // without release().
                save();
            }
        }
    }

    public void hideBanner()
    {
        if (isReady() == true)
        {
            banner.onHide();

            showAfterInit = false;

            state = E_STATE.HIDE;
            lastTime = Time.time;
        }
    }

    public void hideBannerNow()
    {
        if (isReady() == true)
        {
            showAfterInit = false;

            // Jumps to the hidden state and position with no animation.
            state = E_STATE.HIDED;
            banner.setPosite2(hidePosite);
        }
    }

    public void onSuccessClick(Vector2 posite)
    {
        if (state == E_STATE.SHOWED)
        {
            // The close circle is tested first, in banner-local coordinates. A tap inside it hides
            // the banner with animation and opens no link.
            if (closeRadius > 0)
            {
                Vector2 cp = (posite - banner.getPosite2() - closePosite);
                if (cp.magnitude <= closeRadius)
                {
                    hideBanner();
                    return;
                }
            }

            // First a bounding-box test on coordinates truncated to ints, then the alpha of the
            // texture pixel under the tap. Only alpha of 0.5 or more counts, so taps on
            // transparent parts do nothing.
            if ((int)posite.x >= (int)banner.getPosite2().x &&
                (int)posite.x < (int)(banner.getPosite2().x + imageSize.x))
            {
                if ((int)posite.y >= (int)banner.getPosite2().y &&
                    (int)posite.y < (int)(banner.getPosite2().y + imageSize.y))
                {
                    // Local coordinates index the padded texture directly because the picture sits
                    // at its origin.
                    Color col = imageTex.GetPixel((int)posite.x - (int)banner.getPosite2().x, (int)posite.y - (int)banner.getPosite2().y);
                    if (col.a >= 0.5f)
                    {
                        banner.onClick();
                        // Hides instantly before opening banner_link.
                        hideBannerNow();

                        Application.OpenURL(config["banner_link"]);
                    }
                }
            }
        }
    }

    public void _onApplicationResume()
    {
        if (isReady() == true ||
            state == E_STATE.ERROR)
        {
            // If no config was ever obtained, loadConfigTime still has its default value, so the
            // elapsed time is huge and the reload runs.
            TimeSpan ts = new TimeSpan(DateTime.Now.Ticks - loadConfigTime.Ticks);
            if (ts.TotalSeconds >= UPDATE_CONFIG_TIME)
            {
                _restart();
            }
        }
    }

    public void _restart()
    {
        // The banner stops being drawn until loading reaches INIT_BANNER again.
        state = E_STATE.LOAD_INFO;
        banner.onDebug("start load config form web '" + banner.getRequestAddress() + "'");
        request = new WWW(banner.getRequestAddress());
        // A fixed moment in the past, so no earlier showing blocks the next one unless load()
        // restores a saved time.
        lastShowTime = new DateTime(1989, 3, 9);
    }

    void stateError()
    {
        // Also cancels a pending show, since ERROR never reaches INIT_BANNER.
        showAfterInit = false;
        state = E_STATE.ERROR;
    }

    bool checkConfig(Dictionary<string, string> cfg)
    {
        // Six keys must be present; their values are not checked here.
        string[] cfgVars = new string[]
        {
            "banner_path",
            "banner_name",
            "banner_link",
            "align_x", "align_y",
            "time_delta",
        };

        for (int i = 0; i < cfgVars.Length; ++i)
        {
            if (cfg.ContainsKey(cfgVars[i]) == false)
            {
                return false;
            }
        }

        return true;
    }

    int calcMultiply2(int val)
    {
        // Rounds up to the next power of two by spreading the highest set bit downward until val +
        // 1 is a power of two. For 300: 299 fills to 511, giving 512. For 256: 255 already
        // qualifies, giving 256.
        val--;
        for (int i = 1; (val & (val + 1)) != 0;)
        {
            val |= (val >> i);
        }

        return (val + 1);
    }

    Texture2D loadImage()
    {
        // Destroys the current texture first. LoadImage resizes the 2x2 placeholder to the stored
        // padded size. The method returns null when no cached config file exists.
        if (imageTex != null)
        {
            GameObject.DestroyImmediate(imageTex);
        }

        if (File.Exists(banner.getSavePath() + "/" + CACHE_CONFIG_FILE))
        {
            FileStream file = Utils.openFile(banner.getSavePath() + "/" + CACHE_IMAGE_FILE);
            byte[] imgBytes = new byte[file.Length];
            file.Read(imgBytes, 0, imgBytes.Length);
            file.Close();

            Texture2D tex = new Texture2D(2, 2, TextureFormat.ARGB32, false);
            tex.LoadImage(imgBytes);
            tex.wrapMode = TextureWrapMode.Clamp;
            tex.filterMode = FilterMode.Point;
            return tex;
        }

        return null;
    }

    void saveImage(Texture2D tex)
    {
        byte[] bytes = tex.EncodeToPNG();
        FileStream file = File.Open(banner.getSavePath() + "/" + CACHE_IMAGE_FILE, FileMode.Create);
        file.Write(bytes, 0, bytes.Length);
        file.Close();
    }

    Dictionary<string, string> loadConfig()
    {
        // Reads the layout written by saveConfig: an int count, then that many key and value
        // string pairs. A missing file gives an empty dictionary, which fails checkConfig.
        Dictionary<string, string> cfg = new Dictionary<string, string>();
        if (File.Exists(banner.getSavePath() + "/" + CACHE_CONFIG_FILE))
        {
            FileStream file = Utils.openFile(banner.getSavePath() + "/" + CACHE_CONFIG_FILE);
            BinaryReader reader = new BinaryReader(file);
            int count = reader.ReadInt32();
            for (int i = 0; i < count; ++i)
            {
                cfg.Add(reader.ReadString(), reader.ReadString());
            }
            file.Close();
        }
        return cfg;
    }

    void saveConfig(Dictionary<string, string> cfg)
    {
        // FileMode.Create truncates, so the file holds only this config.
        FileStream file = File.Open(banner.getSavePath() + "/" + CACHE_CONFIG_FILE, FileMode.Create);
        BinaryWriter writer = new BinaryWriter(file);
        writer.Write(cfg.Count);
        foreach (KeyValuePair<string, string> pair in cfg)
        {
            writer.Write(pair.Key);
            writer.Write(pair.Value);
        }
        file.Close();
    }

    void save()
    {
        // Layout: int 1, then lastShowTime ticks as a long; load() reads the same layout.
        FileStream file = File.Open(banner.getSavePath() + "/" + BANNER_DATA_FILE, FileMode.Create);
        BinaryWriter writer = new BinaryWriter(file);
        writer.Write(1);
        writer.Write(lastShowTime.Ticks);
        file.Close();
    }

    void load()
    {
        // With no file, the lastShowTime set by _restart stays.
        if (File.Exists(banner.getSavePath() + "/" + BANNER_DATA_FILE))
        {
            FileStream file = Utils.openFile(banner.getSavePath() + "/" + BANNER_DATA_FILE);
            BinaryReader reader = new BinaryReader(file);
            int ver = reader.ReadInt32();
            lastShowTime = new DateTime(reader.ReadInt64());
            file.Close();
        }
    }
}
